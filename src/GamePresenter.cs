/*
 * Keeps the run's score and coin count, which change through Messenger events, and gives the
 * player the chosen skin's sprites at start. Each score point also counts toward a coin, and every
 * change broadcasts "refreshScore" so displays can reread the public fields. Coins reach the saved
 * total through SaveCoins, which adds them to TotalScore and writes settings.json. The stopGame
 * flag makes StopGame save only on its first call.
 */
using UnityEngine;

public class GamePresenter : MonoBehaviour
{
    [HideInInspector]
    public int score;
    private int coinCounter;
    [HideInInspector]
    public int coins;

    private ShopComponent shop;
    private PlayerController player;
    private bool stopGame;

    private void Start()
    {
        shop = FindObjectOfType<ShopComponent>();
        player = FindObjectOfType<PlayerController>();   
        SetPlayerSettings();
    }

    private void SetPlayerSettings()
    {
        // The saved sprite index is matched against each skin's skinIndex. If no skin matches, the
        // player keeps its current sprites.
        foreach (SkinObject skin in shop.skins)
        {
            if (PlayerGameSettings.Instance.PlayerSpriteIndex == skin.skinIndex)
            {
                player.jumpSprite = skin.jumpSprite;
                player.normalSprite = skin.normalSprite;
                break;
            }
        }
    }

    private void AddScore()
    {
        score++;
        coinCounter++;
        // After the tenth point coinCounter reaches 10, coins rises by one and the counter goes
        // back to 0. So 25 points give 2 coins with 5 points carried.
        if (coinCounter >= 10)
        {
            coins++;
            coinCounter = 0;
        }
        Messenger.Broadcast("refreshScore");
    }

    private void AddCoin()
    {
        coins++;
        Messenger.Broadcast("refreshScore");
    }

    private void Chest()
    {
        coins += (int)GlobalController.instance.levelSettings.chestCoinsAmount;
        Messenger.Broadcast("refreshScore");
    }

    /// <summary>
    /// The run's coins go into the saved total once, when the run ends.
    /// </summary>
    private void StopGame()
    {
        if (!stopGame)
        {
            stopGame = true;
            SaveCoins(coins);
        }
    }

    /// <summary>
    /// A finished double-coins video doubles the run's coins; the added half is saved too.
    /// </summary>
    private void DoublePoints()
    {
        // With 7 coins, 7 is added to the saved total and the run then shows 14. If StopGame had
        // already saved those 7, the saved total has gained 14 in all.
        SaveCoins(coins);
        coins *= 2;
        Messenger.Broadcast("refreshScore");
    }

    private void SaveCoins(int amount)
    {
        PlayerGameSettings.Instance.TotalScore += amount;
        PlayerGameSettings.Instance.SaveToJSON(Application.persistentDataPath + "/settings.json");
    }

    private void OnEnable()
    {
        Messenger.AddListener("addScore", AddScore);
        Messenger.AddListener("addCoin", AddCoin);
        Messenger.AddListener("chestCollected", Chest);
        Messenger.AddListener("stopGame", StopGame);
        Messenger.AddListener("doublePoints", DoublePoints);
    }
    private void OnDisable()
    {
        Messenger.RemoveListener("addScore", AddScore);
        Messenger.RemoveListener("addCoin", AddCoin);
        Messenger.RemoveListener("chestCollected", Chest);
        Messenger.RemoveListener("stopGame", StopGame);
        Messenger.RemoveListener("doublePoints", DoublePoints);
    }
}
