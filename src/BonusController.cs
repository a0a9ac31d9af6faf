using UnityEngine;

public class BonusController : MonoBehaviour, IDropable
{
    /// <summary>
    /// Percent chance, 0 to 100, returned through IDropable.
    /// </summary>
    [Range(0, 100)] public int dropChance;
    /// <summary>
    /// Sent when the player takes the bonus: "addCoin", "chestCollected", "potionCollected" or
    /// "speedPotion".
    /// </summary>
    public string message;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            Messenger.Broadcast(message);
            Destroy(gameObject);
        }
    }

    public int GetDropChance()
    {
        return dropChance;
    }
}
