/*
 * Start creates a child shadow object with its own SpriteRenderer using shadowMat. LateUpdate
 * keeps that shadow at a fixed world offset from the caster and shows the caster's current sprite.
 */
using UnityEngine;

public class SpriteShadow : MonoBehaviour
{
    public Vector2 offset = new Vector2(-3, 3);
    public float scaleModifier;
    public Material shadowMat;
    private SpriteRenderer rendCaster;
    private SpriteRenderer rendShadow;
    private Transform transCaster;
    private Transform transShadow;

    private void Start()
    {
        transCaster = transform;
        transShadow = new GameObject().transform;
        transShadow.parent = transCaster;
        transShadow.gameObject.name = "shadow";
        transShadow.localRotation = Quaternion.identity;
        transShadow.localScale *= scaleModifier;
        rendCaster = GetComponent<SpriteRenderer>();
        rendShadow = transShadow.gameObject.AddComponent<SpriteRenderer>();
        rendShadow.sortingLayerName = rendCaster.sortingLayerName;
        // Sorting the shadow two below the caster on the same layer keeps it drawn behind the
        // caster.
        rendShadow.sortingOrder = rendCaster.sortingOrder - 2;
        rendShadow.material = shadowMat;
    }

    private void LateUpdate()
    {
        // This runs after the caster has moved this frame. The Vector2 cast sets the shadow's z to
        // 0, and recopying the sprite lets animation carry over.
        transShadow.position = (Vector2)transCaster.position + offset;
        rendShadow.sprite = rendCaster.sprite;
    }
}
