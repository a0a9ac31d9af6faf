/*
 * Builds the skin shop as a row of panels, one per skin. Each panel holds a button showing either
 * the skin's thumbnail or a locked sprite, and locked skins also get a video or coin unlock
 * button. Start renumbers the skins so skinIndex equals array position, records unlock prices for
 * skins missing from the settings tables and fills the per-skin lists with nulls; DrawShopMenu
 * relies on all of that being done. Because of the renumbering, array position, skinIndex and the
 * VideoUnlock and CoinUnlock keys can be used interchangeably. Selecting a skin, buying one with
 * coins, or an "unlockItem" message redraws the affected buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopComponent : MonoBehaviour
{
    public ShopObject[] skins;

    [Header("Button Prefabs")]
    public GameObject playerButton;
    public GameObject lockVidButton;
    public GameObject lockCoinButton;
    public GameObject selectedIcon;
    public GameObject videoUnlockText;
    public GameObject coinUnlockText;

    [Header("Snap Panel Menu Setup")]
    public GameObject panPrefab;
    public GameObject scrollViewContent;
    /// <summary>
    /// Holds the spawned panels in draw order. CleanShopMenu empties it so the next DrawShopMenu
    /// adds panels from position 0.
    /// </summary>
    private List<GameObject> instPans;

    public Text scoreText;

    /// <summary>
    /// Per-skin slots for spawned UI objects, kept at skins.Length entries with null meaning none.
    /// This lets RedrawButton and CleanShopMenu address a skin by its position.
    /// </summary>
    protected List<GameObject> buttonList;
    protected List<GameObject> lockCoinBut;
    protected List<GameObject> lockVidBut;
    protected List<GameObject> videoUnlockTextList;
    /// <summary>
    /// The skin that carries the selected icon, copied from the saved sprite index.
    /// </summary>
    protected int selectedIndex;

    /// <summary>
    /// Sets each skinIndex to its array position, so a skin at position 2 with skinIndex 5 becomes
    /// 2. Later lookups into the unlock tables by position depend on this.
    /// </summary>
    public void UpdateIndexes()
    {
        for (int i = 0; i < skins.Length; i++)
        {
            if (skins[i].skinIndex != i)
            {
                skins[i].skinIndex = i;
            }
        }
    }

    public virtual void WriteVideoSettings()
    {
        foreach (ShopObject skin in skins)
        {
            // An entry is added only for video-locked skins missing from the table, so a count
            // already saved is not overwritten at each start.
            if (!PlayerGameSettings.Instance.VideoUnlock.ContainsKey(skin.skinIndex) && skin.locked == lockedMode.videoLocked)
            {
                PlayerGameSettings.Instance.AddVideoUnlock(skin.skinIndex, skin.videoPrice);
                Debug.Log("Video view settings added");
            }
        }
        PlayerGameSettings.Instance.SaveToJSON(Application.persistentDataPath + "/settings.json");
    }

    public virtual void WriteCoinSettings()
    {
        foreach (ShopObject skin in skins)
        {
            // Coin prices are added the same way, but they are not written here; they reach the
            // file with the next SaveToJSON.
            if (!PlayerGameSettings.Instance.CoinUnlock.ContainsKey(skin.skinIndex) && skin.locked == lockedMode.coinLocked)
            {
                PlayerGameSettings.Instance.AddCoinUnlock(skin.skinIndex, skin.coinPrice);
                Debug.Log("Coin buy settings added");
            }
        }
    }

    private void Start()
    {
        UpdateScore();
        UpdateIndexes();
        WriteVideoSettings();
        WriteCoinSettings();

        instPans = new List<GameObject>();
        // Setting the capacity leaves Count at 0, so the loop below adds a null per skin;
        // otherwise assigning by index would fail.
        buttonList = new List<GameObject>(skins.Length);
        lockCoinBut = new List<GameObject>(skins.Length);
        lockVidBut = new List<GameObject>(skins.Length);
        videoUnlockTextList = new List<GameObject>(skins.Length);
        for (int i = 0; i < skins.Length; i++)
        {
            buttonList.Add(null);
            lockCoinBut.Add(null);
            lockVidBut.Add(null);
            videoUnlockTextList.Add(null);
        }
        GetSelectedIndex();
    }

    public virtual void GetSelectedIndex()
    {
        selectedIndex = PlayerGameSettings.Instance.PlayerSpriteIndex;
    }

    public virtual void UpdateText(int i)
    {
        // Only skins drawn with a video count label have an entry here. When the count falls to
        // zero or below, the label is blanked instead of removed.
        if (videoUnlockTextList[i] != null)
        {
            if (PlayerGameSettings.Instance.VideoUnlock[i] >= 1)
            {
                videoUnlockTextList[i].GetComponent<Text>().text = (PlayerGameSettings.Instance.VideoUnlock[i]).ToString() + " Video";
            }
            else
            {
                videoUnlockTextList[i].GetComponent<Text>().text = string.Empty;
            }
        }
    }

    public void DrawShopMenu()
    {
        for (int i = 0; i < skins.Length; i++)
        {
            // Passing false for worldPositionStays lets each panel take the layout of the scroll
            // content.
            GameObject pan = Instantiate(panPrefab, scrollViewContent.transform, false);
            instPans.Add(pan);
            DrawMenuButton(i);
        }
        UpdateScore();
    }
    private void DrawMenuButton(int i)
    {
        int index = skins[i].skinIndex;
        GameObject button = Instantiate(playerButton, instPans[i].transform);
        // IsLocked decides the sprite and whether the base button can be clicked. The locked mode
        // then picks which unlock button is placed on top of it.
        if (skins[i].IsLocked)
        {
            button.GetComponent<Button>().interactable = false;
            button.GetComponent<Image>().sprite = skins[i].lockedSprite;
        } 
        else
            button.GetComponent<Image>().sprite = skins[i].shopThumbSprite;

        buttonList[i] = button;

        if (skins[i].IsLocked && skins[i].locked == lockedMode.videoLocked)
        {
            DrawLockVidButton(i);
        }
        else if (skins[i].IsLocked && skins[i].locked == lockedMode.coinLocked)
        {
            DrawLockCoinButton(i);
        }
        else
        {
            // Only unlocked skins get select handlers; locked skins are reached through their
            // unlock button instead.
            button.GetComponent<Button>().onClick.AddListener(() => ChangePlayerSprite(index));
            button.GetComponent<Button>().onClick.AddListener(() => Click());
        }  

        // This compares array position with the selection, which the renumbering in Start makes
        // equal to skinIndex.
        if (i == selectedIndex)
        {
            Instantiate(selectedIcon, buttonList[i].transform);
        }
    }

    public virtual void DrawLockVidButton(int i)
    {
        int index = skins[i].skinIndex;
        GameObject lockButton = Instantiate(lockVidButton, buttonList[i].transform);
        // The ad component is looked up when the button is clicked, not when it is drawn.
        lockButton.GetComponent<Button>().onClick.AddListener(() => FindObjectOfType<AdsScriptAppodeal>().ShowNonSkippableVideo(index, false));
        lockButton.GetComponent<Button>().onClick.AddListener(() => Click());

        // The count label is added only when the saved video count for this skin is at least 1.
        if (PlayerGameSettings.Instance.VideoUnlock[i] >= 1)
        {
            GameObject t = Instantiate(videoUnlockText, lockButton.transform);
            t.GetComponent<Text>().text = (PlayerGameSettings.Instance.VideoUnlock[i]).ToString() + " Video";
            videoUnlockTextList[i] = t;
        }
        lockVidBut[i] = lockButton;
    }

    private void DrawLockCoinButton(int i)
    {
        int index = skins[i].skinIndex;
        int price = skins[i].coinPrice;
        GameObject lockButton = Instantiate(lockCoinButton, buttonList[i].transform);
        lockButton.GetComponent<Button>().onClick.AddListener(() => UnlockByCoins(price,index));
        GameObject t = Instantiate(coinUnlockText, lockButton.transform);
        // The label shows the price stored in CoinUnlock, looked up by position.
        t.GetComponent<Text>().text = (PlayerGameSettings.Instance.CoinUnlock[i]).ToString() + " Coins";
        lockCoinBut[i] = lockButton;
    }

    /// <summary>
    /// Destroys a skin's unlock button and base button, then draws the base button again from the
    /// current lock state inside the existing panel. A skin has at most one of the two unlock
    /// buttons, which is why an else is enough.
    /// </summary>
    protected void RedrawButton(int i)
    {
        if (lockCoinBut[i] != null)
        {
            Destroy(lockCoinBut[i]);
            lockCoinBut[i] = null;
        }
        else if (lockVidBut[i] != null)
        {
            Destroy(lockVidBut[i]);
            lockVidBut[i] = null;
        }
        Destroy(buttonList[i]);
        buttonList[i] = null;

        DrawMenuButton(i);
    }
    public virtual void ChangePlayerSprite(int i)
    {
        if (!skins[i].IsLocked)
        {
            // The previous selection is read before it is overwritten, so both the old and the new
            // button can be redrawn and the selected icon moves. Choosing the skin that is already
            // selected redraws that button twice.
            int index = PlayerGameSettings.Instance.PlayerSpriteIndex;
            PlayerGameSettings.Instance.PlayerSpriteIndex = skins[i].skinIndex;
            selectedIndex = skins[i].skinIndex;
            RedrawButton(index);
            RedrawButton(i);
            
        }
        else
        {
            Debug.Log("Skin locked");
        }        
        // The settings file is written even when the skin is locked and nothing has changed.
        PlayerGameSettings.Instance.SaveToJSON(Application.persistentDataPath + "/settings.json");
    }

    /// <summary>
    /// Called after a coin purchase or by the "unlockItem" message. It records the index as
    /// unlocked, saves, plays the purchase sound and redraws that skin's button from the new state.
    /// </summary>
    public virtual void UnlockItem(int i)
    {
        PlayerGameSettings.Instance.AddUnlockSpriteIndex = i;
        PlayerGameSettings.Instance.SaveToJSON(Application.persistentDataPath + "/settings.json");
        BuySound();
        RedrawButton(i);
    }

    private void UnlockByCoins(int price, int skinIndex)
    {
        
        // With 120 saved coins and a price of 100, 20 coins remain and the skin unlocks. With 90
        // coins nothing changes and the no-coins sound plays.
        if (PlayerGameSettings.Instance.TotalScore >= price)
        {
            // The lowered TotalScore is written to disk by the save inside UnlockItem.
            PlayerGameSettings.Instance.TotalScore -= price;
            UpdateScore();
            UnlockItem(skinIndex);
        }
        else
        {
            NoCoins();
            Debug.Log("Not enough coins");
        }
    }

    public void CleanShopMenu()
    {
        for (int i = 0; i < skins.Length; i++)
        {
            Destroy(buttonList[i]);
            Destroy(lockVidBut[i]);
            Destroy(lockCoinBut[i]);
            Destroy(instPans[i]);
        }
        instPans.Clear();
        // Slots are reset, not appended, so the lists keep the skin count.
        for (int i = 0; i < skins.Length; i++)
        {
            buttonList[i] = null;
            lockCoinBut[i] = null;
            lockVidBut[i] = null;
        }
        // Moving the scroll content back to its start position makes a redrawn menu begin at the
        // first skin.
        scrollViewContent.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }
    public void NoCoins()
    {
        AudioManager.instance.PlaySound2D(AudioManager.instance.library.noCoins);
    }
    public void BuySound()
    {
        AudioManager.instance.PlaySound2D(AudioManager.instance.library.buyChar);
    }
    public void Click()
    {
        AudioManager.instance.PlaySound2D(AudioManager.instance.library.click);
    }
    private void UpdateScore()
    {
        // Without a Text reference only a log line is written, and the rest of the shop keeps
        // working.
        if (scoreText != null)
        {
            scoreText.text = (PlayerGameSettings.Instance.TotalScore).ToString();
        }
        else
        {
            Debug.Log("set score text");
        }
    }

    /// <summary>
    /// Subscriptions follow the enabled state, so a disabled shop ignores "updateShopText" and
    /// "unlockItem".
    /// </summary>
    public virtual void OnEnable()
    {
        Messenger<int>.AddListener("updateShopText", UpdateText);
        Messenger<int>.AddListener("unlockItem", UnlockItem);
    }
    public virtual void OnDisable()
    {
        Messenger<int>.RemoveListener("updateShopText", UpdateText);
        Messenger<int>.RemoveListener("unlockItem", UnlockItem);
    }
}
