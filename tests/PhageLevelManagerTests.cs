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
        // As a player: read the links from the level's name, then send half of an own shroom to a
        // linked shroom that those bugs can take.
        for (int turn = 0; turn < 120 && p.Scene == "PhageLevelManager"; turn++)
        {
            GameObject level = PlayerLoop.objects.First(go => go.name.StartsWith("level") && go.activeInHierarchy);
            string[] links = level.name.Replace("(Clone)", "").Split(' ').Skip(1).ToArray();
            var pairs = links.Select(l => l.Split('-')).SelectMany(e => new[] { e, e.Reverse().ToArray() });
            System.Func<string, bool> front = n => pairs.Any(e => e[0] == n && Colour(p, e[1]) == "red-computer");
            // Strike what two drags can take, the computer's first; else feed an own shroom that faces it.
            var moves = (from ends in pairs
                         where Colour(p, ends[0]) == "blue-you" && Colour(p, ends[1]) != "blue-you"
                         let mine = Count(p, ends[0])
                         where (mine + 1) / 2 + (mine / 2 + 1) / 2 > Count(p, ends[1]) + 1
                         orderby Colour(p, ends[1]) == "red-computer" descending
                         select ends)
                        .Concat(from ends in pairs
                                where Colour(p, ends[0]) == "blue-you" && Colour(p, ends[1]) == "blue-you"
                                    && Count(p, ends[0]) >= 4 && !front(ends[0]) && front(ends[1])
                                select ends);
            string[] move = moves.FirstOrDefault();
            if (move != null) p.Do("drag " + move[0] + " " + move[1], "drag " + move[0] + " " + move[1]);
            p.Do("wait 1");
        }
        Assert.True(p.Logged("LEVEL WON"));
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
        // A restart while the lost level waits builds that level again.
        p.Do("click restart");
        Assert.StartsWith("level2", PlayerLoop.objects.First(go => go.name.StartsWith("level") && go.activeInHierarchy).name);
        p.Do("wait 1.5");
        Assert.Equal("blue-you", Colour(p, "A"));
        Assert.Equal(10, Count(p, "A"));
    }
}
