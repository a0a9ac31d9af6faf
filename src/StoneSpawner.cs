/*
 * Spawns the stone prefab at its own position under its parent. The first stone comes after a
 * random delay between 0 and stoneFreq from the level settings, then one comes every stoneFreq
 * seconds until "stopGame".
 */
using UnityEngine;

public class StoneSpawner : MonoBehaviour
{
    public GameObject stone;
    private float stoneFreq;
    private float timeToFirstSpawn;
    private float time = 0;
    private bool stopGame;
    private bool firstSpawn = true;

    private void Start()
    {
        stoneFreq = GlobalController.instance.levelSettings.stoneFreq;
        timeToFirstSpawn = Random.Range(0, stoneFreq);
    }

    void Update()
    {
        time += Time.deltaTime;
        if (time > timeToFirstSpawn && firstSpawn && !stopGame)
        {            
            Instantiate(stone, transform.position, Quaternion.identity, transform.parent);
            firstSpawn = false;
            // Resetting the timer here makes the interval count from the first stone. With
            // stoneFreq 2 and a delay of 0.5, stones appear at about 0.5, 2.5 and 4.5 seconds.
            time = 0;
        }

        if (time > stoneFreq && !firstSpawn && !stopGame)
        {
            Instantiate(stone, transform.position, Quaternion.identity, transform.parent);
            time = 0;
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
