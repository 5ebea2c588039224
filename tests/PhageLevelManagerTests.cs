using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Phage: level 1 is you at A against the computer at B; level 2 you at A against C.</summary>
public class PhageLevelManagerTests
{
    // What `show` prints under a shroom: the owner's colour and the count ("tens" only from 10).
    static string Colour(Play p, string shroom) { return shown(p.Find(shroom).transform.Find("colour")); }

    static int Count(Play p, string shroom)
    {
        Transform s = p.Find(shroom).transform, tens = s.Find("tens");
        return (tens.gameObject.activeSelf ? int.Parse(shown(tens)) * 10 : 0) + int.Parse(shown(s.Find("ones")));
    }

    static string shown(Transform seq)
    {
        foreach (Transform look in seq) if (look.gameObject.activeSelf) return look.name;
        return null;
    }

    static int Bugs(Play p) { return p.All("yourBug(Clone)").Count(); }

    [Fact]
    public void BothLevelsWonEndTheGame()
    {
        var p = new Play("PhageLevelManager");
        Assert.Equal(10, Count(p, "A"));
        Assert.Equal(4, Count(p, "B"));
        p.Do("drag A B", "wait 5");
        Assert.Equal("blue-you", Colour(p, "B"));
        p.Do("wait 1.5");
        Assert.NotNull(p.Find("level2 A-B A-C B-C C-D(Clone)"));
        Assert.Equal(14, Count(p, "C"));

        // The computer spends half of C first; then strike C, and from C the rest.
        p.Do("wait 5.2", "drag A C", "drag A C", "wait 15");
        Assert.Equal("blue-you", Colour(p, "C"));
        Assert.Equal("red-computer", Colour(p, "A"));
        p.Do("drag C A", "drag C B", "wait 11");
        Assert.True(p.Logged("Game ended: won"));
        Assert.Equal("Interface_Capitol", p.Scene);
    }

    [Fact]
    public void DragSendsHalfRoundedUpOnlyAlongALink()
    {
        var p = new Play("PhageLevelManager");
        p.Do("drag A C", "wait 0.5");
        Assert.Equal(0, Bugs(p));
        Assert.Equal(10, Count(p, "A"));

        p.Do("drag A B", "wait 2.5");
        Assert.Equal(5, Count(p, "A"));
        p.Do("drag A B", "wait 1.2");
        Assert.Equal(2, Count(p, "A"));
    }

    [Fact]
    public void DrainedBelowZeroChangesOwnerAndLosingAllLosesTheLevel()
    {
        var p = new Play("PhageLevelManager");
        p.Do("drag A B");
        bool emptyButRed = false;
        while (Colour(p, "B") == "red-computer")
        {
            emptyButRed |= Count(p, "B") == 0;
            p.Do("wait 0.1");
        }
        Assert.True(emptyButRed);
        Assert.Equal("blue-you", Colour(p, "B"));
        // The computer's only shroom went to you: the level is won.
        Assert.True(p.Logged("LEVEL WON"));

        // Level 2: pouring A into the stronger C leaves A weak; the computer takes it.
        p.Do("wait 2", "drag A C", "drag A C", "drag A C");
        for (int i = 0; i < 300 && !p.Logged("LEVEL LOST"); i++) p.Do("wait 0.1");
        Assert.Equal("red-computer", Colour(p, "A"));
        p.Do("wait 1.5");
        Assert.Equal("blue-you", Colour(p, "A"));
        Assert.Equal(10, Count(p, "A"));
    }
}
