/*
 * Plays ScareTheBirds with seed 1. The win test answers five words; the other raises maxBirds to
 * 30 and expects the game to end with too many birds.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScareTheBirdsTests
{
    [Fact]
    public void ClicksEachMissingLetterToTheWin()
    {
        var p = new Play("ScareTheBirds", 1);
        for (int q = 0; q < 5; q++)
        {
            Transform word = p.Find("word").transform.Cast<Transform>().First(c => c.gameObject.activeSelf);
            // The active word's first child names the object to click as the missing letter.
            p.Do("wait 1", "click " + word.GetChild(0).name, "wait 2.1");
        }
        Assert.True(p.Logged("Score ScareTheBirds: 100"));
        Assert.Equal("Interface_Capitol", p.Scene);
    }

    [Fact]
    public void BirdsStillLandWhenTheSkyIsTooFullForTheSpacing()
    {
        var p = new Play("ScareTheBirds", 1);
        // 30 birds do not all fit the sky at the spacing.
        p.Find("ScareTheBirds").GetComponent<ScareTheBirds>().maxBirds = 30;
        // Within reports false if the 40 game seconds do not finish within 60 real seconds.
        Assert.True(p.Within(60, "wait 40"));
        Assert.True(p.Logged("TOO MANY BIRDS, END GAME BAD"));
    }
}
