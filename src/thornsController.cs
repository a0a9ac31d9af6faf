/*
 * Raises the thorns by their own sprite height every thornsFreq seconds from the level settings,
 * holds them up for waitTime, then lowers them back to the start height. Update counts time only
 * while countTime is set. thornsUp clears it, and thornsDown sets it again and zeroes the timer,
 * so a new rise starts only after the previous descent ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class thornsController : MonoBehaviour
{
    private float thornsFreq;
    private float height;
    private float time;
    private bool countTime = true;
    private float startY;

    public float upSpeed;
    public float downSpeed;
    public float waitTime;
    
    private void Start()
    {
        thornsFreq = GlobalController.instance.levelSettings.thornsFreq;
        height = GetComponent<SpriteRenderer>().bounds.size.y;
        startY = transform.position.y;
    }

    void Update ()
    {
        if (countTime)
        {
            time += Time.deltaTime;
        }
        
        if (time >= thornsFreq && countTime)
        {
            StartCoroutine(thornsUp());
        }
    }

    IEnumerator thornsUp()
    {
        countTime = false;
        // Moves one step per frame until the thorns are within 0.01 of the top; thornsDown uses
        // the same margin at the bottom.
        while (transform.position.y <= startY + height-0.01f)
        {
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, startY + height, transform.position.z), upSpeed * Time.deltaTime);
            yield return null;
        }
        yield return new WaitForSeconds(waitTime);
        // The descent runs as its own coroutine, started only after the wait at the top.
        StartCoroutine(thornsDown());
        yield break;
    }

    IEnumerator thornsDown()
    {
        StopCoroutine(thornsUp());
        while (transform.position.y >= startY+0.01f)
        {
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, startY, transform.position.z), downSpeed * Time.deltaTime);
            yield return null;
        }
        countTime = true;
        // Zeroing the timer makes the next rise come a full thornsFreq after the thorns are back
        // down.
        time = 0;
        yield break;
    }

    private void StopGame()
    {      
        // Halts the thorns wherever they are and stops the timer, so no new rise starts.
        countTime = false;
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
