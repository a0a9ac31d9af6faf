/*
 * Ends the game by broadcasting "stopGame" when an object tagged Player enters its trigger, unless
 * damagedTower is set. It reports a drop chance from 0 to 100 through IDropable.
 */
using UnityEngine;

public class ObstacleController : MonoBehaviour, IDropable
{
    public bool damagedTower = false;
    [Range(0, 100)] public int dropChance;
  
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            if (!damagedTower)
            {
                Messenger.Broadcast("stopGame");
            }    
        }
    }

    public int GetDropChance()
    {
        return dropChance;
    }
}
