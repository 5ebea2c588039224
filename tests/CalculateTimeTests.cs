/*
 * Plays the seeded CalculateTime game by reading the scene as a player would: the hour hand of the
 * start clock plus the shown duration gives the goal time, and the clock nearest that goal is
 * clicked. The tests then check the log, the lives and the scene the game returns to. ChapterTests
 * reuses win, so changes to rightClock or the click timing affect both classes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class CalculateTimeTests
{
    /// <summary>The time a clock shows, in hours 0..12, read from its hour hand.</summary>
    static float shown(GameObject clock)
    {
        // The hand's z angle is taken counterclockwise, so 360 minus it gives clockwise degrees,
        // and each hour is 30 degrees. For example, z=270 gives 90/30 = 3, and z=0 gives 360/30 =
        // 12, which % 12 turns into 0.
        return (360 - clock.transform.Find("hour").eulerAngles.z) / 30 % 12;
    }

    /// <summary>The clock showing the start time plus the duration, read as a player reads the scene.</summary>
    internal static GameObject rightClock(Play p)
    {
        // The duration is the name of the first active child of "durations", in a form such as
        // "+2:30".
        string duration = p.Find("durations").transform.Cast<Transform>().First(t => t.gameObject.activeSelf).name;
        string[] hm = duration.TrimStart('+').Split(':');
        // If the start shows 11 and the duration is "+2:30", the goal is (11+2+0.5) % 12 = 1.5.
        // Only a minute part of "30" adds half an hour; any other minute part adds nothing.
        float goal = (shown(p.Find("startClock")) + int.Parse(hm[0]) + (hm[1] == "30" ? 0.5f : 0)) % 12;
        // The match allows 0.05 hours either way, and also treats readings almost 12 apart as
        // equal, so a clock showing 11.98 still matches a goal of 0.
        return new[] { "clock1", "clock2", "clock3" }.Select(p.Find)
            .First(c => System.Math.Abs(shown(c) - goal) < 0.05f || System.Math.Abs(shown(c) - goal) > 11.95f);
    }

    /// <summary>Answers the five questions right.</summary>
    internal static void win(Play p)
    {
        for (int q = 0; q < 5; q++)
        {
            p.Do("wait 3").Do("click " + rightClock(p).name);
            // After each question the count of GOOD CLICK lines must have grown by exactly one.
            Assert.Equal(q + 1, p.log.Count(l => l == "GOOD CLICK"));
            p.Do("wait 1.5");
        }
    }

    [Fact]
    public void FiveRightClocksWinWithScore100()
    {
        Play p = new Play("CalculateTime", 3);
        win(p);
        Assert.True(p.Logged("Score CalculateTime: 100"));
        Assert.Equal("Interface_Capitol", p.Scene);
    }

    [Fact]
    public void ThreeWrongClocksLoseAndAClockCostsOneLifeOnce()
    {
        Play p = new Play("CalculateTime", 5);
        p.Do("wait 3");
        string right = rightClock(p).name;
        string[] wrong = new[] { "clock1", "clock2", "clock3" }.Where(n => n != right).ToArray();
        // The first wrong clock is clicked twice, yet only two BAD CLICK lines appear, so a
        // repeated wrong clock costs no second life.
        p.Do("click " + wrong[0], "click " + wrong[0], "click " + wrong[1]);
        Assert.Equal(2, p.log.Count(l => l == "BAD CLICK"));
        // After two lost lives only life1 is still active.
        Assert.Equal(new[] { true, false, false }, new[] { "life1", "life2", "life3" }.Select(n => p.Find(n).activeSelf));
        p.Do("click " + right, "wait 4.5");
        // After the right answer and a 4.5 s wait, the next question is read fresh, and one wrong
        // click there is the third loss.
        p.Do("click " + new[] { "clock1", "clock2", "clock3" }.First(n => n != rightClock(p).name));
        Assert.True(p.Logged("END GAME BAD"));
        Assert.Equal("Interface_Capitol", p.Scene);
    }
}
