/*
 * Plays MakeCherryPies by clicking cells named cell_row_column. A cell's fruit is the active child
 * of its fourth child. One test clicks cell_1_1 and cell_1_4 and counts tick clones, one per
 * finished pie. The other uses the fruit shown under "next" to choose a table entry. It then
 * checks that clicking next to a matching pair merges the three into the clicked cell.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MakeCherryPiesLevelManagerTests
{
    static string shown(Transform t) { return t.Cast<Transform>().First(c => c.gameObject.activeSelf).name; }

    /// <summary>The fruit a cell shows (its fourth child), or null.</summary>
    static string fruit(Play p, string cell)
    {
        Transform c = p.Find(cell).transform;
        // A cell with three or fewer children has no fruit object, so it reads as null.
        return c.childCount > 3 ? shown(c.GetChild(3)) : null;
    }

    [Fact]
    public void CentreCellsMakeThePiesAndWinTheGame()
    {
        var p = new Play("MakeCherryPiesLevelManager");
        p.Do("wait 0.1", "click cell_1_1", "wait 5");
        Assert.Equal("pie", fruit(p, "cell_1_1"));
        // Exactly one tick clone is active after the first pie; the second pie brings the count to
        // two.
        Assert.Single(p.All("tick(Clone)"));
        p.Do("wait 2", "click cell_1_1", "wait 5", "click cell_1_4", "wait 5");
        Assert.Equal(2, p.All("tick(Clone)").Count());
        p.Do("wait 2");
        Assert.Equal("Interface_Capitol", p.Scene);
    }

    [Fact]
    public void MergeOfThreeUpgradesTheClickedCell()
    {
        var p = new Play("MakeCherryPiesLevelManager").Do("wait 0.1");
        // For the next fruit: the cell touching a pair of that kind, the pair, what the three become.
        string[] m = new Dictionary<string, string[]> {
            ["cherry"] = new[] { "cell_0_2", "cell_0_0", "cell_0_1", "basket" },
            ["basket"] = new[] { "cell_1_0", "cell_2_0", "cell_2_1", "dough" },
            ["dough"] = new[] { "cell_0_2", "cell_1_2", "cell_2_2", "pie" } }[shown(p.Find("next").transform)];
        // m[0] is the clicked cell, m[1] and m[2] the pair, and m[3] the merged fruit.
        p.Do("click " + m[0], "wait 1");
        Assert.Equal(m[3], fruit(p, m[0]));
        // The merge empties both cells of the pair, so they read as null.
        Assert.Null(fruit(p, m[1]));
        Assert.Null(fruit(p, m[2]));
    }
}
