using UnityEngine;

/// <summary>
/// A player skin: the sprites the player wears standing and jumping.
/// </summary>
public class SkinObject : ShopObject
{
    public Sprite normalSprite;
    public Sprite jumpSprite;
}
