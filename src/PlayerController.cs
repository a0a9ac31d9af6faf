/*
 * Runs the player's jump and potion effects. Start derives the jump durations from the last key of
 * jumpCurve divided by the normal and fast jump speeds; other scripts read these through
 * jumpTimeFinish, jumpTimeFast and speeding. Jump input starts a coroutine that plays the curve
 * vertically at a fixed x. It broadcasts "moveWithPlayer" at the start and "updateTowers" and
 * "addScore" on landing. Potion messages start a blinking period on layer 8 or a timed speed boost
 * with a trail. "stopGame" halts the coroutines and may spawn the death object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerController : MonoBehaviour
{
    public AnimationCurve jumpCurve;
    public float jumpSpeed;
    public GameObject speedTrail;
    public GameObject death;
    [HideInInspector] public Sprite normalSprite;
    [HideInInspector] public Sprite jumpSprite;
    [HideInInspector] public float jumpTimeFinish;
    [HideInInspector] public float jumpTimeFast;
    [HideInInspector] public bool speeding;

    private bool isJumping;
    private Vector2 startPos;
    private SpriteRenderer rend;
    private bool stopGame;
    private float invinciblePotionTime;
    private Keyframe lastFrame;
    private float speedJumpSpeed;
    private float speedPotionTime;
    private float normalJumpSpeed;
    private GameObject trail;

    private void Start()
    {
        invinciblePotionTime = GlobalController.instance.levelSettings.invinciblePotionTime;
        speedPotionTime = GlobalController.instance.levelSettings.speedPotionTime;
        speedJumpSpeed = GlobalController.instance.levelSettings.speedJumpSpeed;

        normalJumpSpeed = jumpSpeed;
        rend = GetComponent<SpriteRenderer>();
        rend.sprite = normalSprite;
        startPos = transform.position;

        lastFrame = jumpCurve[jumpCurve.length - 1];
        // Example: a last key at time 1.2 with jumpSpeed 2 gives 0.6 s; with speedJumpSpeed 3,
        // jumpTimeFast is 0.4 s.
        jumpTimeFinish = lastFrame.time / jumpSpeed;
        jumpTimeFast = lastFrame.time / speedJumpSpeed;
    }

    void Update()
    {
        if (CrossPlatformInputManager.GetButtonDown("Jump") && !isJumping && !stopGame)
        {
            // Detaching keeps the player in place while its former parent moves; StopGame later
            // checks the parent to decide on the death object.
            transform.parent = null;
            StartCoroutine(Jump());
            isJumping = true;
            Messenger.Broadcast("moveWithPlayer");
        }
    }

    private IEnumerator Jump()
    {
        rend.sprite = jumpSprite;
        isJumping = true;
        float curveTime = 0;
        float curveAmount = jumpCurve.Evaluate(curveTime);
        // curveTime advances at jumpSpeed per second, so the loop lasts about lastFrame.time /
        // jumpSpeed, which equals jumpTimeFinish at normal speed.
        while (curveTime < lastFrame.time)
        {
            curveTime += Time.deltaTime * jumpSpeed;
            curveAmount = jumpCurve.Evaluate(curveTime);
            gameObject.transform.position = new Vector2(startPos.x, 
                startPos.y + curveAmount);
            yield return new WaitForEndOfFrame();
        }

        isJumping = false;
        rend.sprite = normalSprite;
        Messenger.Broadcast("updateTowers");
        Messenger.Broadcast("addScore");
    }

    private void Potion()
    {
        // Both calls use the name, so a second potion restarts the blinking from full duration.
        StopCoroutine(nameof(AnimatePotion));
        StartCoroutine(nameof(AnimatePotion));
    }

    private IEnumerator AnimatePotion()
    {
        gameObject.layer = 8;
        float maxInterval = 1f;
        float minInterval = 0.3f;
        float timer = invinciblePotionTime;
        while (timer > 0)
        {
            // The interval shrinks linearly from 1 s to 0.3 s, so the blinking speeds up near the
            // end. Example: with invinciblePotionTime 5 and timer 2.5, the interval is 0.65 s.
            float interval = minInterval + (timer / invinciblePotionTime) * (maxInterval - minInterval);
            timer -= Time.deltaTime;
            if (timer < 0) timer = 0;
            // In the upper half of each PingPong cycle the sprite is opaque; otherwise it is drawn
            // at 30% alpha.
            if (Mathf.PingPong(Time.time, interval) > interval / 2)
            {
                rend.color = Color.white;
            }
            else
            {
                rend.color = new Color(1f, 1f, 1f, 0.3f);
            }
            yield return new WaitForEndOfFrame();
        }

        rend.color = Color.white;
        gameObject.layer = 0;
    }

    private void SpeedPotion()
    {
        speeding = true;
        jumpSpeed = speedJumpSpeed;
        if (trail == null)
        {
            trail = Instantiate(speedTrail, transform.position, Quaternion.identity);
            // The trail's material receives the player's current sprite texture.
            trail.GetComponent<Renderer>().material.SetTexture("Texture_14AE85", rend.sprite.texture);
        }

        // Cancelling the pending stop means a new potion restarts the full speedPotionTime.
        CancelInvoke(nameof(StopSpeedPotion));
        Invoke(nameof(StopSpeedPotion), speedPotionTime);
    }

    private void StopSpeedPotion()
    {
        speeding = false;
        jumpSpeed = normalJumpSpeed;
        Messenger.Broadcast("speedPotionFinished");
        Destroy(trail);
    }

    private void StopGame()
    {
        stopGame = true;
        if (trail != null)
        {
            Destroy(trail);
        }

        StopAllCoroutines();

        // The death object spawns only when the player has no parent, as after Update has detached
        // it for a jump.
        if (transform.parent == null)
        {
            Instantiate(death);
        }
    }

    private void OnEnable()
    {
        Messenger.AddListener("stopGame", StopGame);
        Messenger.AddListener("potionCollected", Potion);
        Messenger.AddListener("speedPotion", SpeedPotion);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("stopGame", StopGame);
        Messenger.RemoveListener("potionCollected", Potion);
        Messenger.RemoveListener("speedPotion", SpeedPotion);
    }

}
