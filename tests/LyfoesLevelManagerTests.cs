using System.Linq;
using UnityEngine;
using Xunit;

public class LyfoesLevelManagerTests
{
    /// <summary>Each tube's balls from top to bottom, by the first letter of the colour shown; "|" ends a tube.</summary>
    static string tubes(Play p)
    {
        string s = "";
        for (int i = 1; p.Find("tube" + i) != null; i++, s += "|")
            foreach (Transform slot in p.Find("tube" + i).transform)
                if (slot.name == "slot" && slot.childCount > 0)
                    s += slot.GetChild(0).Cast<Transform>().First(c => c.gameObject.activeSelf).name[0];
        return s;
    }

    /// <summary>Pairs of tube numbers: lift from the first, drop on the second.</summary>
    static void move(Play p, params int[] m)
    {
        for (int i = 0; i < m.Length; i += 2) p.Do("click tube" + m[i], "wait 0.5", "click tube" + m[i + 1], "wait 1");
    }

    [Fact]
    public void SortingBothLevelsWinsTheGame()
    {
        var p = new Play("LyfoesLevelManager");
        Assert.Equal("brr|rbb||", tubes(p));
        move(p, 1, 3, 2, 1, 3, 2);
        Assert.Equal("rrr|bbb||", tubes(p));
        p.Do("wait 3");
        Assert.Equal("rg|br|gb||", tubes(p));
        move(p, 1, 4, 3, 1, 2, 3, 4, 2);
        p.Do("wait 3");
        Assert.Equal("Interface_Capitol", p.Scene);
    }

    [Fact]
    public void BallGoesBackFromAFullTubeOrAnotherColour()
    {
        var p = new Play("LyfoesLevelManager");
        move(p, 1, 2);
        Assert.Equal("brr|rbb||", tubes(p));
        move(p, 1, 3, 2, 3);
        Assert.Equal("rr|rbb|b|", tubes(p));
    }
}
