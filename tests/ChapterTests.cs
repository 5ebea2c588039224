/*
 * Checks the chapter flow. It covers the indicators and lock that won games show on
 * Interface_Capitol, the movie that loading BonusJumper picks, how ScoreKeeper orders a cap's
 * scores, and ArrowAndBar's single report. noScores clears the ScoreKeeper singleton by reflection
 * before the tests that depend on scores, so scores from other tests do not leak in.
 */
using System.Linq;
using System.Reflection;
using EduUtils.Interface;
using EduUtils.Interface.Scorekeeping;
using Xunit;

public class ChapterTests
{
    /// <summary>A fresh run: no score kept yet.</summary>
    static void noScores()
    {
        // The private static field "instance" is set to null, which drops every score kept so far.
        typeof(ScoreKeeper).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>
    /// Returns the activeSelf of each named object, in the order the names are given.
    /// </summary>
    static bool[] shown(Play p, params string[] names) { return names.Select(n => p.Find(n).activeSelf).ToArray(); }

    [Fact]
    public void AWonChapterGameShowsItsIndicatorOpensTheLockAndEarnsTheRewardMovie()
    {
        noScores();
        Play p = new Play("cap1game2", 3);
        CalculateTimeTests.win(p);
        Assert.True(p.Logged("Score cap1game2: 100"));
        Assert.Equal("Interface_Capitol", p.Scene);
        // Winning cap1game2 lights indicator2 only and hides the lock.
        Assert.Equal(new[] { false, true, false, false }, shown(p, "indicator1", "indicator2", "indicator3", "lock"));

        p.Do("load BonusJumper", "wait 0.1");
        Assert.Equal("VideoPlayer", p.Scene);
        // With a won game, BonusJumper plays c1i4g.mp4 and then moves on to cap1game4.
        Assert.True(p.Logged("Playing movie c1i4g.mp4, then cap1game4, back to Interface_Capitol"));
    }

    [Fact]
    public void WithNoGameWonTheLockStaysAndTheFallbackMovieMovesThePlaylistOn()
    {
        noScores();
        // The playlist index is read before the scene loads, so the test can check that it moves
        // on by exactly one.
        int index = InterfacePlayList.ActionList.currentChapter.currentIndex;
        Play p = new Play("Interface_Capitol");
        Assert.Equal(new[] { false, false, false, true }, shown(p, "indicator1", "indicator2", "indicator3", "lock"));

        p.Do("load BonusJumper", "wait 0.1");
        Assert.Equal("VideoPlayer", p.Scene);
        // With no game won, c1i4b.mp4 plays instead and leads back to Interface_Capitol.
        Assert.True(p.Logged("Playing movie c1i4b.mp4, then Interface_Capitol"));
        Assert.Equal(index + 1, InterfacePlayList.ActionList.currentChapter.currentIndex);
    }

    [Fact]
    public void ScoresForACapAreItsGamesInOrderWithZeroWhereNone()
    {
        noScores();
        ScoreKeeper keeper = ScoreKeeper.getInstance();
        keeper.setScore("cap1game3", 100);
        keeper.setScore("cap1game1", 40);
        keeper.setScore("cap2game2", 100);
        keeper.setScore("cap1game4", 100);
        // For cap 1 with 3 games the result is game1 = 40, game2 = 0 (never set), game3 = 100.
        // Scores for cap2 and for cap1game4 are left out.
        Assert.Equal(new float[] { 40, 0, 100 }, keeper.getScoresForCap(1, 3));
    }

    [Fact]
    public void ArrowAndBarReportsThePowerAndTheAimOnceThenGoes()
    {
        Play p = new Play("ArrowAndBar");
        // A click after 0.3 s fixes the arrow, and its angle must not change over the next 0.3 s.
        p.Do("wait 0.3", "click 0 0");
        float angle = p.Find("arrow").transform.eulerAngles.z;
        p.Do("wait 0.3");
        Assert.Equal(angle, p.Find("arrow").transform.eulerAngles.z);
        p.Do("key space", "click 0 0");
        string report = Assert.Single(p.log, l => l.StartsWith("Power "));
        // The report is split on spaces and commas; the second token is the power, parsed with the
        // invariant culture.
        float power = float.Parse(report.Split(' ', ',')[1], System.Globalization.CultureInfo.InvariantCulture);
        Assert.InRange(power, 0.01f, 1f);
        Assert.Contains("aim aim", report);
        // The ArrowAndBar object is gone once it has reported.
        Assert.Null(p.Find("ArrowAndBar"));
    }
}
