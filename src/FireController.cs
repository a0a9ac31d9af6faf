/*
 * Plays the animator's "fire" trigger once at start and again each time fireFreq seconds of frame
 * time have built up, with the period read from the shared level settings. A "stopGame" message
 * disables the animator, which freezes the animation.
 */
using UnityEngine;

public class FireController : MonoBehaviour
{
    private float fireFreq;
    private float time = 0;
    private Animator anim;

    private void Start()
    {
        fireFreq = GlobalController.instance.levelSettings.fireFreq;
        anim = GetComponent<Animator>();
        anim.SetTrigger("fire");
    }
    
    private void Update()
    {
        time += Time.deltaTime;
        if (time >= fireFreq)
        {
            anim.SetTrigger("fire");
            // Resetting to 0 drops any time beyond fireFreq, so each period counts from the frame
            // that fired.
            time = 0;
        }
    }

    private void StopGame()
    {
        anim.enabled = false;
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
