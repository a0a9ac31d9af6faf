/*
 * Rebuilds a text readout every frame, in edit mode too. It lists the level's empty, bonus and
 * obstacle chances, then each bonus and obstacle drop chance, with a sum per group. Any sum above
 * 100 is wrapped in exclamation marks and logged as an error.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class DropChanceSetupHelper : MonoBehaviour
{
    public Text text;
    public LevelSettings levelSettings;
    public ObstacleController[] obstacles;
    public BonusController[] bonuses;

    float sum;
    float bonusSum;
    float obstacleSum;

    string attention;
    string bonusAttention;
    string obstacleAttention;

    private void Update()
    {
        // The sums are reset each frame because the loops below add onto them.
        bonusSum = 0;
        obstacleSum = 0;
        sum = 0;

        sum = levelSettings.emptyTowerChance + levelSettings.bonusChance + levelSettings.obstacleChance;

        // A sum of exactly 100 passes. For example, 30 + 30 + 50 gives 110, shown as Sum:
        // !!!!!!!110!!!!!!!.
        if(sum > 100)
        {
            attention = "!!!!!!!";
            Debug.LogError("Overall Sum is greater than 100");
        }
        else
        {
            // A null marker concatenates as an empty string, so a valid sum shows bare.
            attention = null;
        }

        text.text = "Empty Chance: " + levelSettings.emptyTowerChance + "\nBonus Chance: " + levelSettings.bonusChance +
            "\nObstacle Chance: " + levelSettings.obstacleChance + 
            "\nSum: " + attention + sum + attention+ "\n" +
            "---------Bonus Setup---------\n";

        foreach (BonusController bonus in bonuses)
        {
            // Each entry is labelled by its GameObject's name, so objects with the same name
            // appear as separate lines.
            text.text += bonus.gameObject.name + ": " + bonus.dropChance.ToString() + "\n";
            bonusSum += bonus.dropChance;
        }

        if (bonusSum > 100)
        {
            bonusAttention = "!!!!!!!";
            Debug.LogError("Bonus Sum is greater than 100");
        }
        else
        {
            bonusAttention = null;
        }

        text.text += "Sum: " + bonusAttention + bonusSum + bonusAttention + "\n";
        text.text += "---------Obstacle Setup---------\n";

        foreach(ObstacleController obstacle in obstacles)
        {
            text.text += obstacle.gameObject.name + ": " + obstacle.dropChance.ToString() + "\n";
            obstacleSum += obstacle.dropChance;
        }

        if (obstacleSum > 100)
        {
            obstacleAttention = "!!!!!!!";
            Debug.LogError("Obstacle Sum is greater than 100");
        }
        else
        {
            obstacleAttention = null;
        }

        text.text += "Sum: " + obstacleAttention + obstacleSum + obstacleAttention + "\n";

    }
}
