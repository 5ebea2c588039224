using System.Linq;
using UnityEngine;
using Xunit;

public class PlantPlantsLevelManagerTests
{
    /// <summary>The flower a piece shows, or null while it is empty.</summary>
    static string Plant(Play p, string piece)
    {
        Transform plant = p.Find(piece).transform.GetChild(0);
        return plant.gameObject.activeSelf ? plant.Cast<Transform>().First(t => t.gameObject.activeSelf).name : null;
    }

    [Fact]
    public void PlantingEveryPieceWinsBothLevels()
    {
        var p = new Play("PlantPlantsLevelManager");
        foreach (int pieces in new[] { 3, 5 })
        {
            p.Do("click arrow_top", "wait 1", "click arrow_left", "wait 1");
            Assert.Equal(pieces, p.All("plant").Count());
            p.Do("wait 1.5");
        }
        Assert.True(p.Logged("Score PlantPlantsLevelManager: 100"));
        Assert.Equal("Interface_Capitol", p.Scene);
    }

    [Fact]
    public void AChainStopsAtAPlantedPiece()
    {
        var p = new Play("PlantPlantsLevelManager");
        p.Do("click arrow_top", "wait 1");
        string middle = Plant(p, "piece_1_2");
        p.Do("click arrow_left", "wait 0.3");
        // Only piece_1_1 was planted (one poof, at its place); piece_1_2 kept its flower.
        Assert.Equal(new[] { -1f }, p.All("poof(Clone)").Select(g => g.transform.position.x));
        Assert.Equal(middle, Plant(p, "piece_1_2"));
        // Level 2 in the wrong order: arrow_top's two runs start on planted pieces, so piece_1_3
        // stays empty, and the level is judged once.
        p.Do("wait 2.5", "click arrow_left", "wait 1", "click arrow_top", "wait 1");
        Assert.Null(Plant(p, "piece_1_3"));
        Assert.Single(p.log, l => l == "NOT ALL BOXES FILLED, END LEVEL BAD");
        Assert.False(p.Find("life3").activeSelf);
        Assert.True(p.Find("life2").activeSelf);
    }

    [Fact]
    public void ARestartWhileTheLevelWaitsAfterALostLifeLeavesOneClock()
    {
        var p = new Play("PlantPlantsLevelManager");
        p.Do("wait 20.5");
        Assert.False(p.Find("life3").activeSelf);
        // The level was due again at 22 s; the restart's clock alone runs out, at 40.5 s.
        p.Do("click restart", "wait 22");
        Assert.False(p.Find("life2").activeSelf);
        Assert.True(p.Find("life1").activeSelf);
        Assert.Equal("PlantPlantsLevelManager", p.Scene);
    }
}
