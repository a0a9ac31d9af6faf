using System.IO;
using System.Linq;
using PlayFab;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test per feature of the game, played through the scene the start builds.</summary>
public class FeatureTests : GameTest
{
    [Fact]
    public void FirstStartCopiesTheDefaultsAndLaterStartsLoadTheSavedFile()
    {
        Start();
        Assert.Contains("\"TotalScore\": 0", File.ReadAllText(SettingsFile));
        Assert.Equal(new[] { 0 }, PlayerGameSettings.Instance.UnlockedSprites);

        // Only the file holds 12, so the assert passes only if the second start reads the saved
        // file rather than the defaults.
        File.WriteAllText(SettingsFile, File.ReadAllText(SettingsFile).Replace("\"TotalScore\": 0", "\"TotalScore\": 12"));
        FrameLoop.Clear();
        Start();
        Assert.Equal(12, PlayerGameSettings.Instance.TotalScore);
    }

    [Fact]
    public void HopShiftsTheWorldRecyclesTheTowersAndScores()
    {
        // With no bonuses or obstacles, nothing on a tower can end the run or change the hops.
        Start(s => s.level.bonusChance = s.level.obstacleChance = 0);
        Transform first = Towers[0];
        float[] xs = Towers.Select(t => t.position.x).ToArray();

        Hop();
        // Unity's == treats a destroyed object as null, so this checks the recycled tower was
        // destroyed.
        Assert.True(first == null);
        // Equal x positions after a hop mean the world moved back one tower and a new one filled
        // the end.
        Assert.Equal(xs, Towers.Select(t => t.position.x).ToArray());
        Assert.Equal(Vector3.zero, scene.player.transform.position);
        Assert.True(scene.background.sharedMaterial.GetTextureOffset("_MainTex").x > 0);
        Assert.Equal("1", scene.view.score.text);

        // Bonuses are off, so the one coin after ten hops comes from the hops themselves.
        Hop(9);
        Assert.Equal("10", scene.view.score.text);
        Assert.Equal("1", scene.view.coins.text);
    }

    [Fact]
    public void TowersPastTheClearOnesHoldWhatTheChancesPickAndCycleTheAtlas()
    {
        Start(s => Only(s, "Chest"));
        Assert.Equal(new[] { "", "", "" }, Towers.Take(3).Select(Holds));
        Assert.Contains("Chest", Towers.Skip(3).Select(Holds));
        Assert.Equal(Enumerable.Range(0, 6).Select(i => "tower " + i), Towers.Select(t => t.GetComponent<SpriteRenderer>().sprite.name));

        Hop(8);
        Assert.Equal("tower 0", Towers.Last().GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void SpikesEndTheRunFreezeTheWorldDropDeathAndBankTheCoins()
    {
        Start(s => Only(s, "Spikes"));
        // Coins are set directly so the run's total can be checked once it is banked at death.
        scene.presenter.coins = 3;
        Hop(2);
        float[] xs = Towers.Select(t => t.position.x).ToArray();
        float time = scene.background.material.GetFloat("time");
        Vector3 camera = Camera.main.transform.position;

        FrameLoop.Run(2);
        Assert.NotNull(Object.FindObjectOfType<Death>());
        Assert.False(scene.player.GetComponent<SpriteRenderer>().enabled);
        Assert.NotEqual(camera, Camera.main.transform.position);
        // The world must stay frozen after death, and the next two asserts check the same for the
        // background time and the animators.
        Assert.Equal(xs, Towers.Select(t => t.position.x).ToArray());
        Assert.Equal(time, scene.background.material.GetFloat("time"));
        Assert.All(Object.FindObjectsOfType<Animator>(), a => Assert.False(a.enabled));
        Assert.Equal(3, PlayerGameSettings.Instance.TotalScore);
        Assert.Contains("\"TotalScore\": 3", File.ReadAllText(SettingsFile));

        // A hop after death must not move the towers.
        Hop();
        Assert.Equal(xs, Towers.Select(t => t.position.x).ToArray());
    }

    [Theory]
    [InlineData("Coin", "1")]
    [InlineData("Chest", "5")]
    public void CoinsAndChestsAddCoins(string bonus, string coins)
    {
        Start(s => Only(s, bonus));
        Hop(2);
        Assert.Equal(coins, scene.view.coins.text);
        // The bonus was picked up on landing, so its tower is left empty.
        Assert.Equal("", Holds(Towers[1]));
    }

    [Fact]
    public void InvincibilityPotionMakesObstaclesHarmlessAndBlinksUntilItWearsOff()
    {
        Start(s => Only(s, "Invincibility Potion"));
        Hop(2);
        // Layer 8 marks the invincible player, and it drops back to 0 once the potion wears off.
        Assert.Equal(8, scene.player.gameObject.layer);
        // The tower's bonus is swapped for spikes, so the next hop lands on an obstacle.
        Object.Destroy(Towers[2].GetChild(0).gameObject);
        Object.Instantiate(scene.ground.obstacles[0], Towers[2]);
        FrameLoop.Run(0.5f);
        Assert.True(scene.player.GetComponent<SpriteRenderer>().color.a < 1);

        Hop();
        Assert.Equal("Spikes", Holds(Towers[1]));
        Assert.Null(Object.FindObjectOfType<Death>());

        // Once the layer is back to 0, the spikes under the player kill it without another hop.
        FrameLoop.Run(5);
        Assert.Equal(0, scene.player.gameObject.layer);
        Assert.NotNull(Object.FindObjectOfType<Death>());
    }

    [Fact]
    public void SpeedPotionMakesHopsFasterWithATrailUntilItWearsOff()
    {
        Start(s => Only(s, "Speed Potion"));
        Hop(2);
        Assert.True(scene.player.speeding);
        Assert.Contains(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name == "Speed Trail(Clone)");
        float[] xs = Towers.Select(t => t.position.x).ToArray();

        // A raw button press rather than Hop, so the 0.3 s limit shows how fast a sped-up hop
        // lands.
        UnityStandardAssets.CrossPlatformInput.CrossPlatformInputManager.SetButtonDown("Jump");
        FrameLoop.Run(0.3f);
        Assert.Equal("3", scene.view.score.text);
        Assert.Equal(xs, Towers.Select(t => t.position.x).ToArray());

        FrameLoop.Run(5);
        Assert.False(scene.player.speeding);
        Assert.DoesNotContain(Object.FindObjectsOfType<SpriteRenderer>(), r => r.name == "Speed Trail(Clone)");
    }

    [Fact]
    public void DoubleCoinsVideoDoublesTheRunsCoinsAndSavesThem()
    {
        Start(s => Only(s, "Spikes"));
        // Doubling 4 gives the 8 that is both shown and banked.
        scene.presenter.coins = 4;
        Hop(2);

        scene.view.DoubleCoins();
        Assert.Equal("8", scene.view.coins.text);
        Assert.Equal(8, PlayerGameSettings.Instance.TotalScore);
        Assert.Contains("\"TotalScore\": 8", File.ReadAllText(SettingsFile));
    }

    [Fact]
    public void ShopSellsACoinSkinOnlyForEnoughCoins()
    {
        Start();
        scene.shop.DrawShopMenu();
        FrameLoop.Frame();
        Assert.Equal("10 Coins", scene.Panel(1).overlay.GetComponentInChildren<Text>().text);
        Assert.False(scene.Panel(1).skin.interactable);

        scene.Tap(1);
        Assert.Contains("[sound] noCoins\nNot enough coins", log.ToString());
        Assert.NotNull(scene.Panel(1).overlay);

        // 12 coins minus the 10-coin price leaves the 2 asserted below.
        PlayerGameSettings.Instance.TotalScore = 12;
        scene.Tap(1);
        FrameLoop.Frame();
        Assert.Contains("[sound] buyChar", log.ToString());
        Assert.Equal(2, PlayerGameSettings.Instance.TotalScore);
        Assert.Equal("2", scene.shop.scoreText.text);
        Assert.Null(scene.Panel(1).overlay);
        Assert.Equal("Skin 1 thumb", scene.Panel(1).skin.GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void VideosUnlockASkinThatOnceChosenIsWornAtTheNextStart()
    {
        Start();
        scene.shop.DrawShopMenu();
        FrameLoop.Frame();
        // Each watched video lowers the count by one, so three taps clear the overlay.
        Assert.Equal("3 Video", scene.Panel(2).overlay.GetComponentInChildren<Text>().text);
        scene.Tap(2);
        Assert.Equal("2 Video", scene.Panel(2).overlay.GetComponentInChildren<Text>().text);
        scene.Tap(2);
        scene.Tap(2);
        FrameLoop.Frame();
        Assert.Null(scene.Panel(2).overlay);

        // Tapping an unlocked skin chooses it, which moves the marker child from panel 0 to panel
        // 2.
        scene.Tap(2);
        FrameLoop.Frame();
        Assert.Equal(1, scene.Panel(2).skin.transform.childCount);
        Assert.Equal(0, scene.Panel(0).skin.transform.childCount);
        scene.shop.CleanShopMenu();
        FrameLoop.Frame();
        Assert.Equal(0, scene.shop.scrollViewContent.transform.childCount);

        // The choice must survive a fresh start, so it is read back from the saved settings.
        FrameLoop.Clear();
        Start();
        Assert.Equal("Skin 2", scene.player.GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void AdsShowTheLoadedBannerAndAnInterstitial()
    {
        Start();
        Assert.Contains("banner loaded\nbanner shown", log.ToString());
        scene.ads.ShowInterstitial();
        Assert.Contains("interstitial shown!", log.ToString());
    }

    [Fact]
    public void WithNoAppKeyNothingLoadsAndNoVideoPays()
    {
        Start(appKey: "");
        Assert.Contains("banner failed to load", log.ToString());
        Assert.DoesNotContain("banner shown", log.ToString());
        scene.presenter.coins = 4;
        scene.view.DoubleCoins();
        scene.shop.DrawShopMenu();
        FrameLoop.Frame();
        scene.Tap(2);
        // Without an app key no video pays, so the coins and the video counter stay as they were.
        Assert.Equal(4, scene.presenter.coins);
        Assert.Equal(3, PlayerGameSettings.Instance.VideoUnlock[2]);
    }

    [Fact]
    public void SignInFetchesTheAdUrl()
    {
        Start();
        Assert.Equal("https://ads.example.org/towers", scene.server.adUrl);
        Assert.Contains(GameScene.TitleId + "/" + SystemInfo.deviceUniqueIdentifier, PlayFabClientAPI.Accounts);
    }

    [Fact]
    public void FailedSignInLogsTheErrorReport()
    {
        Start(s => PlayFabSettings.TitleId = null);
        // The error names a title the stub has no data for, not a missing id, so the start sets
        // the title id again after this hook.
        Assert.Contains("Error: PlayFab error: title YOUR_TITLE_ID does not exist", log.ToString());
        Assert.Null(scene.server.adUrl);
    }

    [Fact]
    public void DropChancePanelMarksASumOver100()
    {
        Start(s => s.level.obstacleChance = 50);
        string text = scene.chances.text.text;
        // Obstacles at 50 push that sum to 120, which the panel brackets with seven ! on each
        // side.
        Assert.Contains("Obstacle Chance: 50\nSum: !!!!!!!120!!!!!!!\n", text);
        Assert.Contains("Coin: 50\n", text);
        Assert.Contains("Stone Spawner: 15\nSum: 100\n", text);
        Assert.Contains("Error: Overall Sum is greater than 100", log.ToString());
        // Only the sum over 100 is logged; the bonus sum raises no error.
        Assert.DoesNotContain("Bonus Sum", log.ToString());
    }

    [Fact]
    public void EffectsAnimateMaterialsAndAShadowFollowsThePlayer()
    {
        Start();
        Material backfire = scene.player.transform.GetChild(0).GetComponent<Renderer>().material;
        string[] frames = { backfire.GetTexture("Texture_992A950").name, scene.uiEffect.material.GetTexture("Texture_992A950").name };
        float time = scene.background.material.GetFloat("time");
        // A tenth of a second moves each flipbook on from frame 0 to frame 1.
        FrameLoop.Run(0.1f);
        Assert.Equal(new[] { "backfire frame 1", "ui frame 1" }, new[] { backfire, scene.uiEffect.material }.Select(m => m.GetTexture("Texture_992A950").name));
        Assert.Equal(new[] { "backfire frame 0", "ui frame 0" }, frames);
        Assert.True(scene.background.material.GetFloat("time") > time);

        Hop();
        Transform shadow = scene.player.transform.GetChild(2);
        Assert.Equal("shadow", shadow.name);
        Assert.Equal(new Vector3(-3, 3, 0), shadow.position);
        Assert.Equal("Skin 0", shadow.GetComponent<SpriteRenderer>().sprite.name);

        // Dropping the player to y -6 must destroy it within one frame.
        scene.player.transform.position = new Vector3(0, -6, 0);
        FrameLoop.Frame();
        Assert.True(scene.player == null);
    }
}
