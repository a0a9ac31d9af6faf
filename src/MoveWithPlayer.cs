/*
 * Moves its GameObject left by one tower spacing during each jump, so the scenery passes the
 * player. On "moveWithPlayer" it restarts a coroutine that steps toward x minus deltaX at
 * deltaX/timeToMove units per second, so the move finishes in the jump duration. Speed-potion
 * messages swap that duration, and "stopGame" halts the movement.
 */
using System.Collections;
using UnityEngine;


public class MoveWithPlayer : MonoBehaviour
{
    private float deltaX;
    private float timeToMove;

    private PlayerController player;
    private float speedPotionTime;

    private void Start()
    {
        player = FindObjectOfType<PlayerController>();
        timeToMove = player.speeding ? player.jumpTimeFast : player.jumpTimeFinish;
        deltaX = GlobalController.instance.levelSettings.xBetweenObjects;
        speedPotionTime = GlobalController.instance.levelSettings.speedPotionTime;
    }

    private void MoveWith()
    {
        // The new target is computed from the current position. Example: with deltaX 2, a move
        // interrupted at x = -1 now heads for -3.
        StopAllCoroutines();
        StartCoroutine(MoveObject(gameObject));
    }

    IEnumerator MoveObject(GameObject objectToMove)
    {
        Vector3 finalPos = new Vector3(objectToMove.transform.position.x - deltaX,
            objectToMove.transform.position.y, objectToMove.transform.position.z);
        // Exact comparison works here because MoveTowards returns the target itself once it is
        // within one step.
        while (objectToMove.transform.position.x != finalPos.x)
        {
            objectToMove.transform.position =
                Vector3.MoveTowards(objectToMove.transform.position, finalPos,
                    deltaX / timeToMove * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
    }

    private void SpeedPotion()
    {
        timeToMove = player.jumpTimeFast;
    }

    private void StopSpeedPotion()
    {
        timeToMove = player.jumpTimeFinish;
    }

    private void StopGame()
    {
        StopAllCoroutines();
    }

    private void OnEnable()
    {
        Messenger.AddListener("moveWithPlayer", MoveWith);
        Messenger.AddListener("stopGame", StopGame);
        Messenger.AddListener("speedPotion", SpeedPotion);
        Messenger.AddListener("speedPotionFinished", StopSpeedPotion);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("moveWithPlayer", MoveWith);
        Messenger.RemoveListener("stopGame", StopGame);
        Messenger.RemoveListener("speedPotion", SpeedPotion);
        Messenger.RemoveListener("speedPotionFinished", StopSpeedPotion);
    }

}
