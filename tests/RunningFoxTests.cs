/*
 * Plays RunningFox by solving each word. The active word's parts are read as strings. The answer
 * is the first of picture1 to picture4 whose shown name has the same total length and contains
 * every part once upper-cased. The first test clicks five such answers and checks the highlight
 * follows the hover. The second spends the lives on wrong pictures.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RunningFoxTests
{
    static string shown(GameObject go) { return go.transform.Cast<Transform>().First(c => c.gameObject.activeSelf).name; }

    /// <summary>The picture whose look the shown word's scrambled parts spell.</summary>
    static string answer(Play p)
    {
        Transform word = p.Find("word").transform.Cast<Transform>().First(c => c.gameObject.activeSelf);
        string[] parts = word.Cast<Transform>().Select(t => shown(t.gameObject)).ToArray();
        // For example, parts "FO" and "X" sum to length 3 and match a picture showing "fox". First
        // throws if no picture matches.
        return Enumerable.Range(1, 4).Select(i => "picture" + i).First(n => shown(p.Find(n)).Length == parts.Sum(s => s.Length)
            && parts.All(s => shown(p.Find(n)).ToUpper().Contains(s)));
    }

    [Fact]
    public void PicksEachSpeltPictureToTheWin()
    {
        var p = new Play("RunningFox", 3);
        Transform highlight = p.Find("highlight").transform;
        p.Do("hover picture3");
        Assert.Equal(p.Find("picture3").transform.position, highlight.position);
        p.Do("hover 0 -8");
        // Hovering at the point (0, -8) puts the highlight at y = -10.
        Assert.Equal(-10, highlight.position.y);
        for (int q = 0; q < 5; q++) p.Do("click " + answer(p), "wait 2.1");
        Assert.True(p.Logged("Score RunningFox: 100"));
        Assert.Equal("Interface_Capitol", p.Scene);
    }

    [Fact]
    public void AWrongPictureCostsOneLifeOnce()
    {
        var p = new Play("RunningFox", 4);
        string[] wrong = Enumerable.Range(1, 4).Select(i => "picture" + i).Where(n => n != answer(p)).ToArray();
        // The repeated click on the same wrong picture costs no extra life, so two of the three
        // lives stay active.
        p.Do("click " + wrong[0], "click " + wrong[0]);
        Assert.Equal(2, Enumerable.Range(1, 3).Count(i => p.All("life" + i).Any()));
        // The two remaining wrong pictures use up the last lives and end the game.
        p.Do("click " + wrong[1], "click " + wrong[2], "wait 3");
        Assert.True(p.Logged("END GAME BAD"));
        Assert.Equal("Interface_Capitol", p.Scene);
    }
}
