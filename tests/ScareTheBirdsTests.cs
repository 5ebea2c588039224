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
            p.Do("wait 1", "click " + word.GetChild(0).name, "wait 2.1");
        }
        Assert.True(p.Logged("Score ScareTheBirds: 100"));
        Assert.Equal("Interface_Capitol", p.Scene);
    }
}
