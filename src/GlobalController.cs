/*
 * Keeps one GlobalController across scenes: the first instance becomes the static instance and
 * survives scene loads, and later ones destroy their object. On first run it copies the
 * settings_default resource to settings.json in persistent storage. When no PlayerGameSettings
 * instance exists yet, it creates one and loads it from that file.
 */
using UnityEngine;
using System.IO;

public class GlobalController : MonoBehaviour
{
    public PublishReferences publish;
    public static GlobalController instance = null;
    public LevelSettings levelSettings;
    private AdsModel ads;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
        DontDestroyOnLoad(gameObject);

        if (!File.Exists(Application.persistentDataPath + "/settings.json"))
        {
            TextAsset settings = Resources.Load("settings_default") as TextAsset;
            string defaultSettings = settings.text;
            File.WriteAllText(Application.persistentDataPath + "/settings.json", defaultSettings);
        }

        if (PlayerGameSettings.Instance == null)
        {
            ScriptableObject.CreateInstance("PlayerGameSettings");
            PlayerGameSettings.Instance.LoadFromJSON(Application.persistentDataPath + "/settings.json");
        }
    }
}
