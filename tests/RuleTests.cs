/*
 * Checks the game's rules through GameTest: each test sets level and drop chances in Start before
 * the first frame, then drives hops and frames and checks towers, the score or a Death object.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules and branches the features rest on.</summary>
public class RuleTests : GameTest
{
    [Fact]
    public void MessengerCallsTypedAndUntypedListenersUntilRemoved()
    {
        int calls = 0, sum = 0;
        Callback count = () => calls++;
        Callback<int> add = n => sum += n;
        Messenger.Broadcast("nobody listens");
        Messenger.AddListener("ping", count);
        Messenger<int>.AddListener("ping", add);
        Messenger.Broadcast("ping");
        Messenger<int>.Broadcast("ping", 5);
        Messenger.RemoveListener("ping", count);
        Messenger<int>.RemoveListener("ping", add);
        Messenger.Broadcast("ping");
        Messenger<int>.Broadcast("ping", 5);
        // Only the first pair of broadcasts counts: the broadcast to "nobody listens" and those
        // after removal change nothing, giving one call and a sum of 5.
        Assert.Equal((1, 5), (calls, sum));
    }

    [Theory]
    [InlineData(100, 0, 0)]
    [InlineData(0, 100, 0)]
    [InlineData(0, 0, 100)]
    public void EmptyBandsAndDropBandsSummingBelowTheRollLeaveTowersEmpty(float empty, float bonus, float obstacle)
    {
        // Each case gives one band 100 but every drop chance 0, so no item is chosen even when the
        // bonus or obstacle band wins.
        Start(s =>
        {
            (s.level.emptyTowerChance, s.level.bonusChance, s.level.obstacleChance) = (empty, bonus, obstacle);
            foreach (BonusController b in s.chances.bonuses) b.dropChance = 0;
            foreach (ObstacleController o in s.chances.obstacles) o.dropChance = 0;
        });
        Assert.All(Towers, t => Assert.Equal(0, t.childCount));
    }

    [Theory]
    [InlineData("Saw")]
    [InlineData("Fire")]
    [InlineData("Thorns")]
    [InlineData("Floater")]
    [InlineData("Lift")]
    [InlineData("Stone Spawner")]
    public void EachHazardEndsTheRun(string hazard)
    {
        Start(s => Only(s, hazard));
        Hop(2);
        FrameLoop.Run(5);
        // A Death object in the scene marks the run as ended.
        Assert.NotNull(Object.FindObjectOfType<Death>());
    }

    [Fact]
    public void IdleThornsStayDownOnceTheRunHasEnded()
    {
        Start(s => Only(s, "Thorns"));
        thornsController[] thorns = Object.FindObjectsOfType<thornsController>();
        // Heights are taken before stopGame, so any thorn moving in the next five seconds fails
        // the test.
        float[] ys = thorns.Select(t => t.transform.position.y).ToArray();
        Messenger.Broadcast("stopGame");
        FrameLoop.Run(5);
        Assert.NotEmpty(thorns);
        Assert.Equal(ys, thorns.Select(t => t.transform.position.y).ToArray());
    }

    [Fact]
    public void DamagedTowerIsHarmless()
    {
        Start(s => Only(s, "Damaged Tower"));
        Hop(4);
        // Four hops over damaged towers still score four, with no Death.
        Assert.Equal("4", scene.view.score.text);
        Assert.Null(Object.FindObjectOfType<Death>());
    }
}
