using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh, as the start does, with its saved settings in a temporary
/// folder and what the game prints kept in log.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    private readonly TextWriter console = Console.Out;
    protected GameScene scene;

    protected GameTest()
    {
        Application.persistentDataPath = Directory.CreateTempSubdirectory().FullName;
        Console.SetOut(log);
        UnityEngine.Random.InitState(7);
        FrameLoop.Clear();
    }

    public void Dispose()
    {
        FrameLoop.Clear();
        Console.SetOut(console);
        Directory.Delete(Application.persistentDataPath, true);
    }

    protected string SettingsFile => Application.persistentDataPath + "/settings.json";

    /// <summary>Builds the scene; configure runs on it before its first frame.</summary>
    protected void Start(Action<GameScene> configure = null, string appKey = "test-key")
    {
        scene = GameScene.Build(appKey);
        configure?.Invoke(scene);
        FrameLoop.Run(0.1f);
    }

    /// <summary>Every new tower holds the named bonus or obstacle (or, seldom, nothing).</summary>
    protected static void Only(GameScene s, string item)
    {
        s.level.emptyTowerChance = 0;
        bool bonus = s.ground.bonuses.Any(b => b.name == item);
        s.level.bonusChance = bonus ? 100 : 0;
        s.level.obstacleChance = bonus ? 0 : 100;
        foreach (BonusController b in s.chances.bonuses) b.dropChance = b.name == item ? 100 : 0;
        foreach (ObstacleController o in s.chances.obstacles) o.dropChance = o.name == item ? 100 : 0;
    }

    protected void Hop(int times = 1)
    {
        for (int i = 0; i < times; i++)
        {
            CrossPlatformInputManager.SetButtonDown("Jump");
            FrameLoop.Run(0.6f);
        }
    }

    protected Transform[] Towers => Enumerable.Range(0, scene.ground.transform.childCount)
        .Select(scene.ground.transform.GetChild).OrderBy(t => t.position.x).ToArray();

    protected static string Holds(Transform tower) => tower.childCount == 0 ? "" : tower.GetChild(0).name.Replace("(Clone)", "");
}
