/*
 * Plays WaterTheFlowers by reading sums off the flowers. The flower whose Animator is in state
 * "die" is the one to water. Its sum minus its shown addend gives the missing addend. The right
 * can is the one whose number equals that value. Each number is built from a tens and a units
 * digit object named by a prefix.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WaterTheFlowersTests
{
    static readonly string[] cans = { "can1", "can2", "can3" };

    /// <summary>The shown look of a digit, 0 when hidden.</summary>
    static int digit(Transform d)
    {
        return d.gameObject.activeSelf ? int.Parse(d.Cast<Transform>().First(c => c.gameObject.activeSelf).name) : 0;
    }

    static int number(Transform parent, string first)
    {
        // The prefix picks the digit pair: "sum_" reads sum_tens and sum_units, and "" reads a
        // can's own tens and units.
        return 10 * digit(parent.Find(first + "tens")) + digit(parent.Find(first + "units"));
    }

    /// <summary>The can holding the wilting flower's missing addend, as a player reads them.</summary>
    static string rightCan(Play p)
    {
        Transform f = p.All("flower1").Concat(p.All("flower2")).Concat(p.All("flower3"))
            .First(go => go.GetComponent<Animator>().state == "die").transform;
        bool aHidden = !f.Find("a_units").gameObject.activeSelf;
        // A hidden a_units means a is the missing addend, so b is subtracted. For example, sum 15
        // with b = 7 gives 8.
        int missing = number(f, "sum_") - number(f, aHidden ? "b_" : "a_");
        // First throws if no can shows the missing value.
        return cans.First(c => number(p.Find(c).transform, "") == missing);
    }

    static bool[] hearts(Play p) { return new[] { "life1", "life2", "life3" }.Select(n => p.Find(n).activeSelf).ToArray(); }

    [Fact]
    public void FiveRightCansWinWithScore100()
    {
        Play p = new Play("WaterTheFlowers", 2);
        for (int q = 0; q < 5; q++)
        {
            p.Do("click " + rightCan(p));
            // Each right can adds exactly one GOOD CLICK at once, before the 5 s wait.
            Assert.Equal(q + 1, p.log.Count(l => l == "GOOD CLICK"));
            p.Do("wait 5");
        }
        Assert.True(p.Logged("Score WaterTheFlowers: 100"));
        Assert.Equal("Interface_Capitol", p.Scene);
    }

    [Fact]
    public void WrongCanAndWiltedFlowerEachCostOneLifeOnce()
    {
        Play p = new Play("WaterTheFlowers", 4);
        string wrong = cans.First(c => c != rightCan(p));
        // Two clicks on the same wrong can cost only life3.
        p.Do("click " + wrong, "click " + wrong);
        Assert.Equal(new[] { true, true, false }, hearts(p));
        // After 10.1 s unwatered the flower dies once, which logs one FLOWER DIED and costs life2.
        p.Do("wait 10.1");
        Assert.Single(p.log, l => l == "FLOWER DIED");
        Assert.Equal(new[] { true, false, false }, hearts(p));
        // A right can afterwards costs no life, and with life1 left the scene stays on
        // WaterTheFlowers.
        p.Do("click " + rightCan(p), "wait 5");
        Assert.Equal(new[] { true, false, false }, hearts(p));
        Assert.Equal("WaterTheFlowers", p.Scene);
    }
}
