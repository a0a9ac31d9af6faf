/*
 * Runs the built scene as a text game. It reads commands from standard input, turns each one into
 * a button press, a shop call, an ad call or a wait, steps the frame loop, and prints a status
 * line. Two message listeners, registered before the first frame, flag when a landing scores and
 * when the game stops; the jump command uses them to decide how many frames to run. The shop
 * commands also print each panel's sprite, overlay label and selection.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// The start: builds the game's scene and plays it from commands typed one a line, doing the host's
/// part (the frame loop, the touches and the UI buttons) and no more.
/// </summary>
public static class Program
{
    private static GameScene scene;
    /// <summary>
    /// Set once "stopGame" is broadcast and never cleared.
    /// </summary>
    private static bool over;
    /// <summary>
    /// Cleared before each jump and set again by the next "addScore".
    /// </summary>
    private static bool landed;

    public static void Main(string[] args)
    {
        // "--seed N" seeds UnityEngine.Random, so random draws repeat from one run to the next.
        int seed = Array.IndexOf(args, "--seed");
        if (seed >= 0) UnityEngine.Random.InitState(int.Parse(args[seed + 1]));
        Console.WriteLine("Saved settings: " + Application.persistentDataPath + "/settings.json");
        System.IO.Directory.CreateDirectory(Application.persistentDataPath);
        scene = GameScene.Build();
        Messenger.AddListener("stopGame", () => over = true);
        Messenger.AddListener("addScore", () => landed = true);
        // A tenth of a second of frames, so every Start has run before the first status line.
        FrameLoop.Run(0.1f);
        Console.WriteLine("The player wears " + scene.player.GetComponent<SpriteRenderer>().sprite.name);
        Status();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "jump":
                    landed = false;
                    CrossPlatformInputManager.SetButtonDown("Jump");
                    // Runs frames until the jump scores, the game ends, or 600 frames have passed.
                    for (int frames = 0; !landed && !over && frames < 600; frames++) FrameLoop.Frame();
                    break;
                case "wait":
                    // Invariant culture, so "0.5" parses the same whatever the machine's locale.
                    FrameLoop.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "shop":
                    scene.shop.DrawShopMenu();
                    break;
                case "tap":
                    scene.Tap(int.Parse(words[1]));
                    break;
                case "close":
                    scene.shop.CleanShopMenu();
                    break;
                case "double":
                    scene.view.DoubleCoins();
                    break;
                case "interstitial":
                    scene.ads.ShowInterstitial();
                    break;
                case "chances":
                    Console.Write(scene.chances.text.text);
                    break;
                case "quit":
                    return;
                default:
                    Console.WriteLine("commands: jump, wait S, shop, tap N, close, double, interstitial, chances, quit");
                    // continue rather than break, so an unknown command runs no frame and prints
                    // no status.
                    continue;
            }
            // One more frame after each command, so its effects settle before the status is
            // printed.
            FrameLoop.Frame();
            if (words[0] == "shop" || words[0] == "tap") Panels();
            Status();
        }
    }

    private static void Status()
    {
        // Towers are sorted left to right by x. Each shows its children's names joined by "+" with
        // "(Clone)" removed, or "-" when it is empty, as in "[Coin] [-] [Saw]".
        var towers = Children(scene.ground.transform).OrderBy(t => t.position.x)
            .Select(t => string.Join("+", Children(t).Select(c => c.name.Replace("(Clone)", ""))));
        Console.WriteLine($"score {scene.view.score.text} coins {scene.view.coins.text} | saved total " +
            $"{PlayerGameSettings.Instance.TotalScore} | {(over ? "over" : "playing")} | towers: " +
            string.Join(" ", towers.Select(t => "[" + (t == "" ? "-" : t) + "]")));
    }

    private static Transform[] Children(Transform t) => Enumerable.Range(0, t.childCount).Select(t.GetChild).ToArray();

    private static void Panels()
    {
        for (int i = 0; i < scene.shop.scrollViewContent.transform.childCount; i++)
        {
            (Button skin, Button overlay) = scene.Panel(i);
            // The overlay's label text in quotes, or nothing when the panel has no overlay.
            string label = overlay == null ? "" : " \"" + overlay.GetComponentInChildren<Text>()?.text + "\"";
            // StartsWith, because a copied icon's name may carry a "(Clone)" suffix.
            bool selected = Children(skin.transform).Any(c => c.name.StartsWith("Selected"));
            Console.WriteLine($"  panel {i}: {skin.GetComponent<Image>().sprite.name}{(overlay == null ? "" : ", overlay")}{label}" +
                (selected ? ", selected" : ""));
        }
    }
}
