/*
 * Builds and recycles a row of ground towers. Start reads spacing and spawn chances from the level
 * settings and fills a sprite array from the atlas. It then places quantity towers side by side
 * with rising sorting order and successive sprites, leaving the first clearTowers empty. On each
 * "updateTowers" message it destroys the leftmost tower and adds a new one at the right, which may
 * receive a spawned object. SpawnObstacle first rolls empty, bonus or obstacle by weight, then
 * picks a prefab from cumulative dropChance percentages.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

public class GroundController : MonoBehaviour
{
    public GameObject groundPrefab;
    public SpriteAtlas atlas;
    public int quantity;
    public int clearTowers;
    
    [Header("Objects")]
    public GameObject[] bonuses;
    public GameObject[] obstacles;

    private float deltaX;
    private List<GameObject> towers;
    private int spriteIndex;
    private int layerOrder;

    private float emptyTowerChance;
    private float bonusChance;
    private float obstacleChance;

    private Sprite[] sprites;

    private void Start()
    {
        deltaX = GlobalController.instance.levelSettings.xBetweenObjects;
        emptyTowerChance = GlobalController.instance.levelSettings.emptyTowerChance;
        bonusChance = GlobalController.instance.levelSettings.bonusChance;
        obstacleChance = GlobalController.instance.levelSettings.obstacleChance;

        sprites = new Sprite[14];
        // GetSprites copies the atlas sprites into the 14-slot array that spriteIndex walks
        // through.
        atlas.GetSprites(sprites);

        towers = new List<GameObject>(quantity);
        for (int i = 0; i < quantity; i++)
        {
            GameObject t = Instantiate(groundPrefab, transform);
            t.GetComponent<SpriteRenderer>().sortingOrder = layerOrder;
            t.GetComponent<SpriteRenderer>().sprite = sprites[spriteIndex];
            towers.Add(t);
            layerOrder++;
            spriteIndex++;
            // The first tower is shifted left by deltaX from the prefab's local position; each
            // later tower sits deltaX to the right of the previous one.
            if (i == 0)
            {
                towers[i].transform.localPosition =
                    new Vector2(towers[i].transform.localPosition.x - deltaX, towers[i].transform.localPosition.y);
            }
            else
            {
                towers[i].transform.localPosition =
                    new Vector2(towers[i - 1].transform.localPosition.x + deltaX, towers[i].transform.localPosition.y);
            }

            // Towers with an index below clearTowers get no object, so the row starts clear.
            if (i >= clearTowers)
            {
                SpawnObstacle(t.transform);
            }
        }

        // Both counters advance once more after the loop, so the first recycled tower skips one
        // sprite and one sorting order.
        spriteIndex++;
        layerOrder++;
    }

    private void UpdateTowers()
    {
        Destroy(towers[0]);
        towers.Remove(towers[0]);

        // Wrapping to 0 cycles the sprites again once the array is used up.
        if(spriteIndex > sprites.Length - 1)
        {
            spriteIndex = 0;
        }

        GameObject t = Instantiate(groundPrefab, transform);
        // The rising sortingOrder makes each new tower draw over the earlier ones.
        t.GetComponent<SpriteRenderer>().sortingOrder = layerOrder;
        t.GetComponent<SpriteRenderer>().sprite = sprites[spriteIndex];
        layerOrder++;
        spriteIndex++;
        // Unlike Start, this sets a world position. Example: quantity 6 and deltaX 2 put the new
        // tower 8 units right of the controller.
        t.transform.position = new Vector2(transform.position.x + (quantity - 2) * deltaX, t.transform.position.y);

        towers.Add(t);

        SpawnObstacle(t.transform);
    }

    void SpawnObstacle(Transform parent)
    {
        // The float sum is truncated to int. Example: with chances 50, 20 and 30, values 0–50 give
        // an empty tower, 51–70 a bonus, and higher values an obstacle.
        int dropchance = (int) Random.Range(0, emptyTowerChance + bonusChance + obstacleChance);

        if (dropchance >= 0 && dropchance <= emptyTowerChance)
        {
            return;
        }
        else if (dropchance > emptyTowerChance && dropchance <= emptyTowerChance + bonusChance)
        {
            // Example: dropChances of 30, 50 and 20 map rolls 0–29, 30–79 and 80–99 to the three
            // prefabs. If the chances sum below 100, the remaining rolls spawn nothing.
            int roll = Random.Range(0, 100);
            int tempNumber = 0;
            for (int i = 0; i < bonuses.Length; i++)
            {
                int tempValue = tempNumber + bonuses[i].GetComponentInChildren<BonusController>().dropChance;
                if (roll >= tempNumber && roll < tempValue)
                {
                    Instantiate(bonuses[i], parent);
                    break;
                }
                tempNumber = tempValue;
            }
        }
        else
        {
            int roll = Random.Range(0, 100);
            int tempNumber = 0;
            for (int i = 0; i < obstacles.Length; i++)
            {
                int tempValue = tempNumber + obstacles[i].GetComponentInChildren<ObstacleController>().dropChance;
                if (roll >= tempNumber && roll < tempValue)
                {
                    Instantiate(obstacles[i], parent);
                    break;
                }
                tempNumber = tempValue;
            }
        }
    }

    private void OnEnable()
    {
        Messenger.AddListener("updateTowers", UpdateTowers);
    }

    private void OnDisable()
    {
        Messenger.RemoveListener("updateTowers", UpdateTowers);
    }



}
