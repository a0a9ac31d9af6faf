/*
 * Sets the z rotation to speed times the game time since start, so the object turns at speed
 * degrees per second. After "stopGame" the rotation stays where it last was.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    public float speed = 0;
    private bool stopGame;
	void Update ()
    {
        if (!stopGame)
        {
            transform.rotation = Quaternion.Euler(0, 0, speed * Time.time);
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
