/*
 * Moves the stone down at speed units per second on each physics step, stops it after "stopGame",
 * and ends the game by broadcasting "stopGame" when it touches the Player. It destroys itself once
 * it is below y = -orthographicSize of the main camera, and that check keeps running after the
 * stop.
 */
using UnityEngine;

public class Stone : MonoBehaviour
{
    public float speed;
    private bool stopGame;
    private float screenHeight;

    void Start ()
    {
        screenHeight = -Camera.main.orthographicSize;
    }
	
	void FixedUpdate ()
    {
        if (!stopGame)
        {
            transform.Translate(Vector3.down * speed * Time.fixedDeltaTime);
        }

        if (transform.position.y < screenHeight)
        {
            Destroy(gameObject);
        }
	}

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            Messenger.Broadcast("stopGame");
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
