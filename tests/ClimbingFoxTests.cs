/*
 * Plays ClimbingFox, where the player clicks bricks whose number is above first + second. A wrong
 * brick or a timeout lifts the fox by 0.5, at most once per question. The tests compare the fox's
 * y with its start and read the log to check this.
 */
using System.Linq;
using Xunit;

public class ClimbingFoxTests
{
    /// <summary>The bricks above first + second (good) or below it.</summary>
    static string[] Bricks(Play p, bool good)
    {
        int sum = ChickenMathTests.Num(p.Find("first")) + ChickenMathTests.Num(p.Find("second"));
        return Enumerable.Range(1, 8).Select(i => p.Find("brick" + i))
            .Where(b => ChickenMathTests.Num(b) > sum == good).Select(b => b.name).ToArray();
    }

    static float Fox(Play p) { return p.Find("fox").transform.position.y; }

    [Fact]
    public void PlaysToTheWin()
    {
        var p = new Play("ClimbingFox", 3);
        for (int sum = 0; sum < 2; sum++)
        {
            // Every good brick is clicked with 2 s between clicks, and this is repeated for two
            // questions.
            foreach (string b in Bricks(p, true)) p.Do("click " + b, "wait 2");
            p.Do("wait 1");
        }
        Assert.True(p.Logged("Score ClimbingFox: 100"));
        Assert.Equal("Interface_Capitol", p.Scene);
    }

    [Fact]
    public void AWrongBrickLiftsTheFoxOncePerQuestion()
    {
        var p = new Play("ClimbingFox", 3);
        float y = Fox(p);
        string wrong = Bricks(p, false)[0];
        // Three wrong clicks spread over one question lift the fox 0.5 once.
        p.Do("click " + wrong, "click " + wrong, "wait 1.5", "click " + wrong, "wait 1.5");
        Assert.Equal(y + 0.5f, Fox(p), 3);
        foreach (string b in Bricks(p, true)) p.Do("click " + b, "wait 2");
        // A new question allows a new lift, so one more wrong brick brings the total to 1.
        p.Do("wait 1").Do("click " + Bricks(p, false)[0], "wait 1.5");
        Assert.Equal(y + 1f, Fox(p), 3);
        Assert.Equal("ClimbingFox", p.Scene);
    }

    [Fact]
    public void TheClockRunningOutLiftsTheFox()
    {
        var p = new Play("ClimbingFox", 3);
        float y = Fox(p);
        // A good brick at 10 s restarts the clock once it lands (at about 11.6 s), so time runs out at about 41.6 s.
        p.Do("wait 10", "click " + Bricks(p, true)[0], "wait 21");
        // At about 31 s the clock has not run out, and the fox has not moved.
        Assert.False(p.Logged("RAN OUT OF TIME"));
        Assert.Equal(y, Fox(p), 3);
        p.Do("wait 12.5");
        Assert.True(p.Logged("RAN OUT OF TIME"));
        // By about 43.5 s time has run out, and the fox is lifted 0.5 without the game ending.
        Assert.Equal(y + 0.5f, Fox(p), 3);
        Assert.Equal("ClimbingFox", p.Scene);
    }
}
