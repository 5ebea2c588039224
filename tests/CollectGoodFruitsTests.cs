/*
 * Plays CollectGoodFruits by clicking each spawned fruit at its position, but only when its hand
 * angle passes a filter. Clicks in the good zone fill the green bar toward a win, and other clicks
 * shrink it toward a loss.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CollectGoodFruitsTests
{
    static float Bar(Play p) { return p.Find("greenBar").transform.localScale.x; }

    /// <summary>Clicks every fruit whose hand angle (as `show` prints it) is in the range.</summary>
    static void ClickFruits(Play p, Func<float, bool> handAngle)
    {
        // The fruit list is copied first because clicks change the set of fruits. Unity's ==
        // reports destroyed fruits as null, so those are skipped, and clicking stops once the
        // scene has changed.
        foreach (GameObject f in p.All("fruit(Clone)").ToList())
            if (f != null && p.Scene == "CollectGoodFruits" && handAngle(f.transform.Find("hand").eulerAngles.z))
                p.Do(FormattableString.Invariant($"click {f.transform.position.x} {f.transform.position.y}"));
    }

    [Fact]
    public void ClickingWithTheHandInTheGoodZoneFillsTheBarAndWins()
    {
        var p = new Play("CollectGoodFruits", 2);
        // The good zone is a hand angle between 130 and 230 degrees.
        for (int i = 0; i < 200 && p.Scene == "CollectGoodFruits"; i++) { ClickFruits(p, z => z > 130 && z < 230); p.Do("wait 0.5"); }
        Assert.True(p.Logged("END GAME GOOD"));
        Assert.False(p.Logged("BAD CLICK"));
        Assert.Equal("Interface_Capitol", p.Scene);
    }

    [Fact]
    public void FruitsClickedOutsideTheZoneShrinkTheBarToTheLoss()
    {
        var p = new Play("CollectGoodFruits", 2);
        float before = Bar(p);
        ClickFruits(p, z => true);
        Assert.True(p.Logged("BAD CLICK"));
        // One bad click takes 0.033 off the bar's width.
        Assert.Equal(before - 0.033f, Bar(p), 4);
        // Only angles above 290 are clicked here, so every click is bad until the game ends.
        for (int i = 0; i < 100 && p.Scene == "CollectGoodFruits"; i++) { ClickFruits(p, z => z > 290); p.Do("wait 0.5"); }
        Assert.True(p.Logged("END GAME BAD"));
        Assert.False(p.Logged("GOOD CLICK"));
    }
}
