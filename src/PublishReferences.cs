/*
 * An empty ScriptableObject type with no fields.
 */
using UnityEngine;

public class PublishReferences : ScriptableObject
{
}
