/*
 * Plays ScareAntsWithBombs with seed 1. The win test clicks whichever of word1 to word3 has an
 * active child named "good …". The other test leaves the scene alone until it logs too many ants.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScareAntsWithBombsTests
{
    [Fact]
    public void ClicksEachGoodWordToTheWin()
    {
        var p = new Play("ScareAntsWithBombs", 1);
        // The loop ends once the scene changes and is capped at 20 rounds.
        for (int q = 0; q < 20 && p.Scene == "ScareAntsWithBombs"; q++)
        {
            string good = new[] { "word1", "word2", "word3" }.First(n =>
                p.Find(n).transform.Cast<Transform>().Any(c => c.gameObject.activeSelf && c.name.StartsWith("good ")));
            p.Do("click " + good, "wait 0.6");
        }
        p.Do("wait 3");
        Assert.False(p.Logged("BAD CLICK"));
        Assert.True(p.Logged("Score ScareAntsWithBombs: 100"));
        Assert.Equal("Interface_Capitol", p.Scene);
    }

    [Fact]
    public void AntsLeftAloneComeUntilThereAreTooMany()
    {
        // Within returns false if 50 game seconds take longer than 60 real seconds, so a run that
        // never ends fails instead of hanging.
        var p = new Play("ScareAntsWithBombs", 1);
        // 30 ants do not all fit the ants' area at the spacing.
        Assert.True(p.Within(60, "wait 50"));
        Assert.True(p.Logged("TOO MANY ANTS"));
    }
}
