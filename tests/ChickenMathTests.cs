/*
 * Plays ChickenMath. Each question shows a first and a second number, and the right chicken on the
 * ground carries their difference. Num reads a number from the active digit looks, Ground puts the
 * right chicken first, and Lives counts hearts. ClimbingFoxTests also uses Num.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ChickenMathTests
{
    /// <summary>The number an object shows: the shown looks of its "tens" and "ones" digits.</summary>
    public static int Num(GameObject g)
    {
        int n = 0;
        foreach (Transform d in g.transform)
            if (d.name == "tens" || d.name == "ones")
                foreach (Transform look in d) if (look.gameObject.activeSelf) n = n * 10 + int.Parse(look.name);
        return n;
    }

    /// <summary>
    /// Lives are the active children of "lives".
    /// </summary>
    public static int Lives(Play p) { return p.Find("lives").transform.Cast<Transform>().Count(h => h.gameObject.activeSelf); }

    /// <summary>The chickens still on the ground, the one showing first - second first.</summary>
    static string[] Ground(Play p)
    {
        int answer = Num(p.Find("first")) - Num(p.Find("second"));
        // Only chickens that are active in the hierarchy and below y = 0 count. OrderBy is stable
        // and puts false before true, so the chicken showing the answer comes first and the rest
        // keep their order.
        return Enumerable.Range(1, 6).Select(i => p.Find("chicken" + i))
            .Where(c => c.activeInHierarchy && c.transform.position.y < 0)
            .OrderBy(c => Num(c) != answer).Select(c => c.name).ToArray();
    }

    [Fact]
    public void PlaysToTheWin()
    {
        var p = new Play("ChickenMath", 3);
        for (int q = 0; q < 10; q++)
        {
            string right = Ground(p)[0];
            p.Do("click " + right, "click " + right, "wait 1.2");
            if (q == 3) p.Do("wait 1");  // the end of round 0: chicken1 and chicken6 come
        }
        Assert.True(p.Logged("Score ChickenMath: 100"));
        Assert.Equal("Interface_Capitol", p.Scene);
    }

    [Fact]
    public void AWrongChickenCostsOneLifePerQuestion()
    {
        var p = new Play("ChickenMath", 3);
        string[] g = Ground(p);
        string wrong = g[1];
        // Four clicks on the same wrong chicken cost one life only, taking lives from 3 to 2.
        p.Do("click " + wrong, "click " + wrong, "click " + wrong, "click " + wrong);
        Assert.Equal(2, Lives(p));
        p.Do("click " + g[0], "click " + g[0], "wait 1.2");
        g = Ground(p);
        // If the old wrong chicken is the right one for the new question, the next chicken is used
        // instead.
        if (g[0] == wrong) wrong = g[1];
        p.Do("click " + wrong, "click " + wrong);
        Assert.Equal(1, Lives(p));
    }

    [Fact]
    public void TheClockRunningOutCostsALife()
    {
        var p = new Play("ChickenMath", 3);
        // The clock runs out between 9.8 s and 10.1 s, and that costs one life.
        p.Do("wait 9.8");
        Assert.Equal(3, Lives(p));
        p.Do("wait 0.3");
        Assert.Equal(2, Lives(p));
        // Twenty more seconds of waiting lets the clock take the remaining lives, so the game is
        // lost.
        p.Do("wait 20");
        Assert.True(p.Logged("Game ended: lost"));
    }
}
