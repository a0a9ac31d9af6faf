/*
 * Moves the object between range above and range below its start height at moveSpeed units per
 * second, pausing waitTime seconds at each end, and freezes on "stopGame". It starts at the top
 * with upMoving set, so it first waits there and then heads down.
 */
using UnityEngine;

public class VerticalWithStopsMover : MonoBehaviour
{
    public float range;
    public float moveSpeed;
    public float waitTime;
    private Vector3 startPos;
    private bool moving = true;
    private float waitT = 0;
    private float upY;
    private float downY;
    private bool upMoving = true;
    private bool stopGame;

    void Start ()
    {
        startPos = transform.position;
        upY = startPos.y + range;
        downY = startPos.y - range;
        transform.position = new Vector3(startPos.x, upY, startPos.z);
    }

    void FixedUpdate ()
    {
        if (!stopGame)
        {
            if (moving && upMoving)
            {
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, upY, transform.position.z), moveSpeed * Time.fixedDeltaTime);
            }
            else if (moving && !upMoving)
            {
                transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, downY, transform.position.z), moveSpeed * Time.fixedDeltaTime);
            }

            // At an end point, movement stops on each step until the wait has passed, and then the
            // direction flips. MoveTowards lands exactly on upY or downY, so these comparisons are
            // met.
            if (transform.position.y >= upY)
            {
                WaitAtPosition();
            }
            else if (transform.position.y <= downY)
            {
                WaitAtPosition();
            }
        }
	}

    private void WaitAtPosition()
    {
        moving = false;
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the wait is counted in
        // physics time.
        waitT += Time.deltaTime;
        if (waitT >= waitTime)
        {
            moving = true;
            waitT = 0;
            upMoving = !upMoving;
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
