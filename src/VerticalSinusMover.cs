/*
 * Moves the object up and down by range around its start height, with moveSpeed as the angular
 * speed. It keeps the current x and resets z to its start value, and holds still after "stopGame".
 */
using UnityEngine;

public class VerticalSinusMover : MonoBehaviour
{
    public float range;
    public float moveSpeed;
    private Vector3 startPos;
    private bool stopGame;
    public bool startAtBottom;

	void Start ()
    {
        startPos = transform.position;
	}
	
	void FixedUpdate ()
    {
        if (!stopGame)
        {
            // Since cos(0) is 1, the offset at time zero is +range, or -range with startAtBottom.
            // The phase comes from game time rather than from Start, so an object created later
            // joins the cycle where it already is.
            if (!startAtBottom)
            {
                transform.position = new Vector3(transform.position.x, startPos.y + Mathf.Cos(Time.fixedTime * moveSpeed) * range, startPos.z);
            }
            else
            {
                transform.position = new Vector3(transform.position.x, startPos.y - Mathf.Cos(Time.fixedTime * moveSpeed) * range, startPos.z);
            }
           
        
        }
	}

    private void StopGame()
    {
        stopGame = true;
    }

    private void OnEnable()
    {
        Messenger.AddListener("stopGame", StopGame);
    }
    private void OnDisable()
    {
        Messenger.RemoveListener("stopGame", StopGame);
    }
}
