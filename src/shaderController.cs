/*
 * Feeds a running time value to this renderer's material each frame. A stopGame message freezes
 * that value and disables every Animator in the scene, and disabling this component resets the
 * value to 0.
 */
using UnityEngine;

public class shaderController : MonoBehaviour
{
    Renderer rend;
    float time;
    bool stopGame;

    void Start()
    {
        rend = GetComponent<Renderer>();

    }

    // Update is called once per frame
    void Update()
    {
        if (!stopGame)
        {
            time += Time.deltaTime;
        }
        // The value is still sent while stopped, which holds the shader at the frozen time.
        rend.material.SetFloat("time", time);
        
    }

    void StopGame()
    {
        stopGame = true;
        foreach (Animator anim in FindObjectsOfType<Animator> ())
        {
            anim.enabled = false;
        }
    }

    void OnEnable()
    {
        Messenger.AddListener("stopGame", StopGame);
      
    }

    void OnDisable()
    {
        Messenger.RemoveListener("stopGame", StopGame);
        rend.material.SetFloat("time", 0f);
    }
}
