/*
 * Plays a flipbook by swapping a texture on this renderer's material, and freezes the effect when
 * the game stops. Start begins the loop. StopGame disables the backfire animator, zeroes two float
 * properties on the material and stops the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class shaderAnimation : MonoBehaviour
{
    private Renderer rend;
    public Texture[] sprites;
    public float frameTime;
    public Animator backfireAnimator;

    void Start()
    {
        rend = GetComponent<Renderer>();
        StartCoroutine(Animate());
    }

    /// <summary>
    /// Shows each texture for frameTime seconds and then starts over.
    /// This loops until StopGame stops all coroutines.
    /// </summary>
    IEnumerator Animate()
    {
        while (true)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                // Renderer.material gives this renderer its own material instance, so other
                // objects using the same material are unaffected.
                rend.material.SetTexture("Texture_992A950", sprites[i]);
                // Example: with frameTime 0.1 and four textures, one full cycle takes 0.4 s.
                yield return new WaitForSeconds(frameTime);
            }
        }
    }

    private void StopGame()
    {
        // The animator is disabled and the floats are zeroed before the coroutine stops, so the
        // effect ends on the values set here.
        backfireAnimator.enabled = false;
        rend.material.SetFloat("Vector1_F59B93B1", 0);
        rend.material.SetFloat("Vector1_90DC7275", 0);
        StopAllCoroutines();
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
