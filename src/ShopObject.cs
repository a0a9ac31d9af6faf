using UnityEngine;

public enum lockedMode
{
    videoLocked,
    coinLocked
}

/// <summary>
/// An item the shop sells, unlocked by videos or coins.
/// </summary>
public class ShopObject : ScriptableObject
{
    public int skinIndex;
    public lockedMode locked;
    public int videoPrice;
    public int coinPrice;
    public Sprite lockedSprite;
    public Sprite shopThumbSprite;

    /// <summary>
    /// Locked until its skin index is among the saved unlocked skins.
    /// </summary>
    public bool IsLocked
    {
        get { return !PlayerGameSettings.Instance.UnlockedSprites.Contains(skinIndex); }
    }
}
