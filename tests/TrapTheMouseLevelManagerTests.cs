/*
 * Plays TrapTheMouse by clicking cells. The result is read from the log and from the cell the
 * mouse hangs under. Trapped counts every MOUSE TRAPPED line logged so far, so each assertion is
 * cumulative across levels.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TrapTheMouseLevelManagerTests
{
    /// <summary>
    /// Uses the last active object named "mouse".
    /// </summary>
    static GameObject Mouse(Play p) { return p.All("mouse").Last(); }

    /// <summary>
    /// A cell's look is the name of its active child, such as "removed".
    /// </summary>
    static string Look(Play p, string cell) { return p.Find(cell).transform.Cast<Transform>().First(t => t.gameObject.activeSelf).name; }

    static int Trapped(Play p) { return p.log.Count(l => l.Contains("MOUSE TRAPPED")); }

    [Fact]
    public void TrappingTheMouseWinsBothLevels()
    {
        var p = new Play("TrapTheMouseLevelManager");
        p.Do("click cell_2_3", "wait 2.5");
        Assert.Equal(1, Trapped(p));
        // Level 2: row 2 is a corridor between two edges; closing one side leaves a way out.
        p.Do("click cell_2_1", "wait 1");
        Assert.Equal(1, Trapped(p));
        // With one end of the corridor closed, the mouse has moved on to cell_2_3.
        Assert.Equal("cell_2_3", Mouse(p).transform.parent.name);
        // No way to an edge: trapped, though it could still step back to cell_2_2.
        p.Do("click cell_2_4");
        Assert.Equal(2, Trapped(p));
        // The mouse counts as trapped while cell_2_2 is still open beside it.
        Assert.NotEqual("removed", Look(p, "cell_2_2"));
        p.Do("wait 2.5");
        Assert.True(p.Logged("Score TrapTheMouseLevelManager: 100"));
        Assert.Equal("Interface_Capitol", p.Scene);
    }

    [Fact]
    public void AMouseWithAWayToAnEdgeIsNotTrappedAndEscapes()
    {
        var p = new Play("TrapTheMouseLevelManager");
        foreach (string c in new[] { "cell_4_0", "cell_4_1", "cell_0_0", "cell_0_1", "cell_3_0", "cell_1_0", "cell_4_2" })
            if (Mouse(p).GetComponent<Animator>().state != "happy") p.Do("click " + c, "wait 1");
        p.Do("wait 3");
        Assert.Equal(0, Trapped(p));
        Assert.True(p.Logged("MOUSE ESCAPED, RELOAD LEVEL"));
        Assert.False(p.Find("life3").activeSelf);
        // The escape costs life3, and the reloaded level puts the mouse back under cell_2_2.
        Assert.Equal("cell_2_2", Mouse(p).transform.parent.name);
    }
}
