/*
 * Plays CatchEggs by keeping the pan tilted while the newest egg is bad and flat while it is good;
 * a click at the origin switches the tilt. The tests read the hand's angle, the egg names in
 * PlayerLoop.objects and the width of the progress bar, then check the log lines.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CatchEggsTests
{
    static float Bar(Play p) { return p.Find("progress").transform.localScale.x; }
    /// <summary>
    /// The pan counts as tilted when the hand's z angle is over 45 degrees.
    /// </summary>
    static bool Tilted(Play p) { return p.Find("hand").transform.eulerAngles.z > 45; }
    /// <summary>
    /// The newest egg is the last object whose name contains "_egg"; the result is null when there
    /// is none.
    /// </summary>
    static GameObject NewestEgg() { return PlayerLoop.objects.LastOrDefault(g => g.name.Contains("_egg")); }

    [Fact]
    public void TiltingForBadEggsEmptiesTheBarAndWins()
    {
        var p = new Play("CatchEggs", 3);
        // The loop is capped at 200 steps and ends early once the scene has changed away from
        // CatchEggs.
        for (int i = 0; i < 200 && p.Scene == "CatchEggs"; i++)
        {
            GameObject egg = NewestEgg();
            if (egg != null && egg.name.StartsWith("bad") != Tilted(p)) p.Do("click 0 0", "wait 1.46");
            else p.Do("wait 1.5");
        }
        Assert.True(p.Logged("BAR FILLED"));
        Assert.Equal(20, p.log.Count(l => l == "GOOD EGG CATCHED"));
        Assert.False(p.Logged("BAD EGG CATCHED"));
        Assert.Equal("Interface_Capitol", p.Scene);
    }

    [Fact]
    public void TiltedPanLetsGoodEggsThroughAndABadEggSetsTheBarBack()
    {
        var p = new Play("CatchEggs", 5);
        p.Do("click 0 0", "wait 6");
        Assert.True(Tilted(p));
        Assert.Contains(new[] { "chicken1", "chicken2", "chicken3" }, c => p.Find(c).GetComponent<Animator>().state == "layegg");
        Assert.False(p.Logged("EGG CATCHED"));
        Assert.Equal(1f, Bar(p));
        p.Do("click 0 0");
        while (Bar(p) > 0.9f) p.Do("wait 0.1");
        float before = Bar(p);
        // before holds the bar from the step just before the bad catch, so the difference is the
        // setback alone: 0.1.
        while (!p.Logged("BAD EGG CATCHED")) { before = Bar(p); p.Do("wait 0.02"); }
        Assert.Equal(before + 0.1f, Bar(p), 3);
    }
}
