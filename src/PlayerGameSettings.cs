using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// The player's saved progress: chosen skin, coins and unlocks, kept in a JSON file.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
public class PlayerGameSettings : ScriptableObject
{
    public static PlayerGameSettings Instance;

    [JsonProperty] public int PlayerSpriteIndex;
    [JsonProperty] public int TotalScore;
    [JsonProperty] public List<int> UnlockedSprites = new List<int>();
    /// <summary>Videos still to watch, by skin index.</summary>
    [JsonProperty] public Dictionary<int, int> VideoUnlock = new Dictionary<int, int>();
    /// <summary>Coin price, by skin index.</summary>
    [JsonProperty] public Dictionary<int, int> CoinUnlock = new Dictionary<int, int>();

    private void Awake()
    {
        Instance = this;
    }

    public int AddUnlockSpriteIndex
    {
        set { UnlockedSprites.Add(value); }
    }

    public void AddVideoUnlock(int skinIndex, int videos)
    {
        VideoUnlock.Add(skinIndex, videos);
    }

    public void AddCoinUnlock(int skinIndex, int coins)
    {
        CoinUnlock.Add(skinIndex, coins);
    }

    public void LoadFromJSON(string path)
    {
        JsonConvert.PopulateObject(File.ReadAllText(path), this,
            new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
    }

    public void SaveToJSON(string path)
    {
        File.WriteAllText(path, JsonConvert.SerializeObject(this, Formatting.Indented));
    }
}
