/*
 * Plays the same texture flipbook on a UI Image's material. It has no stop handling, so the loop
 * runs as long as the component stays active.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class shaderAnimationUI : MonoBehaviour
{
    private Image rend;
    public Texture[] sprites;
    public float frameTime;
    public Animator backfireAnimator;

    void Start()
    {
        rend = GetComponent<Image>();
        StartCoroutine(Animate());
    }

    IEnumerator Animate()
    {
        while (true)
        {
            for (int i = 0; i < sprites.Length; i++)
            {
                // Unlike Renderer.material, Image.material is not copied per Image, so UI elements
                // sharing this material all show the same frame.
                rend.material.SetTexture("Texture_992A950", sprites[i]);
                yield return new WaitForSeconds(frameTime);
            }
        }
    }
}
