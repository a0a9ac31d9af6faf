/*
 * Scrolls a material's main texture sideways while the player jumps. On "moveWithPlayer" it
 * restarts a coroutine that advances the texture's x offset by speed per second for timeToMove
 * seconds, which is the jump duration taken from PlayerController. Speed-potion messages switch
 * that duration between the fast and normal jump times. The starting offset is saved in Start and
 * written back on disable, because edits to sharedMaterial change the material itself rather than
 * a per-renderer copy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BgScroller : MonoBehaviour
{
    public float speed;
    private float timeToMove;

    private PlayerController player;
    private Vector2 savedOffset;
    private new Renderer renderer;
    private Vector2 lastOffset;

    private void Start()
    {
        renderer = GetComponent<Renderer>();
        savedOffset = renderer.sharedMaterial.GetTextureOffset("_MainTex");

        player = FindObjectOfType<PlayerController>();
        // Matching timeToMove to the jump duration makes the scrolling stop when the jump lands.
        timeToMove = player.speeding ? player.jumpTimeFast : player.jumpTimeFinish;
    }

    private void MoveWith()
    {
        // Stopping first ensures that only one coroutine writes the offset.
        StopAllCoroutines();
        StartCoroutine(MoveObject());
    }

    IEnumerator MoveObject()
    {
        float time = 0;
        // Example: with speed 0.5 and a 0.6 s jump, x advances about 0.3 per jump; the <= test can
        // add one extra frame.
        while (time <= timeToMove)
        {
            lastOffset = renderer.sharedMaterial.GetTextureOffset("_MainTex");
            time += Time.deltaTime;

            // Only x accumulates from the current offset; y is pinned to the saved value.
            Vector2 offset = new Vector2(lastOffset.x + speed * Time.deltaTime, savedOffset.y);
            renderer.sharedMaterial.SetTextureOffset("_MainTex", offset);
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
        // Restoring the saved offset undoes the accumulated scrolling on the shared material.
        renderer.sharedMaterial.SetTextureOffset("_MainTex", savedOffset);
    }

    private void StopGame()
    {
        StopAllCoroutines();
    }
}
