/*
 * Plays FlyingMouseGame. The player clicks to lift the mouse whenever it sinks low, and the mouse
 * reaches the corn without falling. A second test lets it fall, checks that each fall costs one
 * life and that the camera stays within its bounds, and checks that losing reloads the scene with
 * lives restored.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class FlyingMouseGameTests
{
    /// <summary>
    /// A life counts as long as any object with its name exists.
    /// </summary>
    static int Lives(Play p) { return new[] { "life1", "life2", "life3" }.Count(n => p.All(n).Any()); }
    static int Falls(Play p) { return p.log.Count(l => l.StartsWith("plane fallen")); }

    [Fact]
    public void LiftingTheMouseWhenItSinksReachesTheCorn()
    {
        var p = new Play("FlyingMouseGame");
        p.Do("click 0 0");
        float last = 0;
        for (int i = 0; i < 200 && p.Scene == "FlyingMouseGame"; i++)
        {
            float y = p.Find("mouse").transform.position.y;
            // A click comes only when the mouse is below -1.5 and still sinking; otherwise the
            // test waits half a second.
            p.Do(y < -1.5f && y < last ? "click 0 0" : "wait 0.5");
            last = y;
        }
        Assert.True(p.Logged("Collect lift arrow"));
        Assert.True(p.Logged("end game good!"));
        // The game stops with the mouse's body gone at the corn, and nothing uses it after.
        Assert.False(p.Logged("Exception"));
        // Winning must come with no falls at all.
        Assert.Equal(0, Falls(p));
        Assert.Equal("Interface_Capitol", p.Scene);
    }

    [Fact]
    public void EachFallCostsOneLifeTheCameraKeepsItsBoundsAndTheLastFallRestarts()
    {
        var p = new Play("FlyingMouseGame");
        p.Do("click 0 0");
        // low and high start beyond the camera's range, so the first reading replaces both.
        float low = 9, high = -9;
        while (Falls(p) < 2)
        {
            p.Do("wait 0.02");
            float cam = p.Find("Main Camera").transform.position.y;
            low = System.Math.Min(low, cam);
            high = System.Math.Max(high, cam);
            // Right after the first fall two lives remain.
            if (Falls(p) == 1) Assert.Equal(2, Lives(p));
        }
        // Over the run the camera's y stays between 0 and 4 and reaches both.
        Assert.Equal(0f, low);
        Assert.Equal(4f, high);
        p.Do("wait 10");
        Assert.True(p.Logged("END GAME BAD"));
        // A second load of the scene is the restart, after which all three lives are back.
        Assert.Equal(2, p.log.Count(l => l == "Scene loaded: FlyingMouseGame"));
        Assert.Equal(3, Lives(p));
    }
}
