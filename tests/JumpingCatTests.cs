/*
 * Plays the JumpingCat scene through Play and reads the game state off the scene tree. Each
 * cheese's number is rebuilt from the active children of its tens and units digit objects. The
 * cheeses that still show a plate are sorted by that number. The first entry of that list is the
 * move the tests treat as right, and any other cheese as wrong.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class JumpingCatTests
{
    /// <summary>The shown look of a digit, 0 when hidden.</summary>
    static int digit(Transform d)
    {
        // The digit is the name of the digit object's active child, parsed as an int. A hidden
        // digit object counts as 0, so a hidden tens digit with units "7" reads as 7.
        return d.gameObject.activeSelf ? int.Parse(d.Cast<Transform>().First(c => c.gameObject.activeSelf).name) : 0;
    }

    static int number(GameObject cheese)
    {
        // Both digits sit under the cheese's "number" child; tens showing 4 and units showing 2
        // give 10 * 4 + 2 = 42.
        return 10 * digit(cheese.transform.Find("number").Find("tens")) + digit(cheese.transform.Find("number").Find("units"));
    }

    /// <summary>The shown cheeses whose numbers are still on their plates, lowest number first.</summary>
    static string[] left(Play p)
    {
        // The cheeses are named cheese1 to cheese8, and All returns only active ones. A hidden
        // plate drops a cheese from the list.
        return Enumerable.Range(1, 8).SelectMany(i => p.All("cheese" + i))
            .Where(c => c.transform.Find("plate").gameObject.activeSelf)
            .OrderBy(number).Select(c => c.name).ToArray();
    }

    [Fact]
    public void ThreeStagesInAscendingOrderWinWithScore100()
    {
        Play p = new Play("JumpingCat", 3);
        for (int stage = 0; stage < 3; stage++)
        {
            p.Do("wait 6");
            // Stages have 5, 6 and 7 cheeses to click, 18 in all, which matches the count of GOOD
            // CLICK lines asserted below. Each click takes the lowest cheese left, with a 4 s wait
            // after it.
            for (int k = 0; k < 5 + stage; k++) p.Do("click " + left(p)[0], "wait 4");
        }
        Assert.Equal(18, p.log.Count(l => l == "GOOD CLICK"));
        Assert.False(p.Logged("BAD CLICK"));
        Assert.True(p.Logged("Score JumpingCat: 100"));
        Assert.Equal("Interface_Capitol", p.Scene);
    }

    [Fact]
    public void RoundOneIsARunOfSixEndingAt99AtMost()
    {
        // Seed 54 first draws 96, whose run of six would reach 101.
        Play p = new Play("JumpingCat", 54);
        // The six cheeses read are cheese2 to cheese7; once sorted they must form a run of
        // consecutive numbers.
        int[] shown = Enumerable.Range(2, 6).Select(i => number(p.Find("cheese" + i))).OrderBy(n => n).ToArray();
        Assert.Equal(Enumerable.Range(shown[0], 6), shown);
        Assert.True(shown[5] <= 99);
    }

    [Fact]
    public void NextCheeseIsTheLowestNumberLeft()
    {
        Play p = new Play("JumpingCat", 7);
        p.Do("wait 4");
        string[] order = left(p);
        // The highest cheese is clicked twice, but only one BAD CLICK and one lost life (life3)
        // may follow.
        p.Do("click " + order[order.Length - 1], "click " + order[order.Length - 1]);
        Assert.Single(p.log, l => l == "BAD CLICK");
        Assert.Equal(new[] { true, true, false }, new[] { "life1", "life2", "life3" }.Select(n => p.Find(n).activeSelf));
        // The repeat click on the cheese already taken must log nothing. The two GOOD CLICK lines
        // counted below come only from order[0] and order[1].
        p.Do("click " + order[0], "wait 4", "click " + order[0]);
        Assert.Equal(order.Skip(1), left(p));
        p.Do("click " + order[1]);
        Assert.Equal(2, p.log.Count(l => l == "GOOD CLICK"));
        Assert.Single(p.log, l => l == "BAD CLICK");
    }
}
