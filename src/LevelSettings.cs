/*
 * Holds the level's tuning values as plain fields with no logic: tower-content chances, spacing,
 * obstacle frequencies, potion durations, jump speed and chest coins.
 */
using UnityEngine;

public class LevelSettings : ScriptableObject
{
    public float emptyTowerChance;
    public float bonusChance;
    public float obstacleChance;

    public float xBetweenObjects;
    public float stoneFreq;
    public float thornsFreq;
    public float fireFreq;

    public float speedPotionTime;
    public float invinciblePotionTime;
    public float speedJumpSpeed;
    public float chestCoinsAmount;
}
