/*
 * Plays CondtructRoad. The player clicks each road cell and then the word part the box is missing,
 * until the ants find their path. A second test checks, for seeds 1 to 10, that the generated good
 * path crosses the five columns step by step without revisiting a cell. Shown returns an object's
 * first active child.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CondtructRoadTests
{
    static Transform Shown(GameObject go) { return go.transform.Cast<Transform>().First(c => c.gameObject.activeSelf); }

    [Fact]
    public void ClearingTheRoadLetsTheAntsOutAndWins()
    {
        var p = new Play("CondtructRoad", 1);
        // Road cells are those whose shown child is named "straight" or "corner"; because Contains
        // is a substring match, any name inside that text also counts.
        var road = PlayerLoop.objects.Where(go => go.name.StartsWith("cell_") && "straight corner".Contains(Shown(go).name)).ToList();
        foreach (GameObject cell in road)
        {
            // Clicking stops as soon as the path is found.
            if (p.Logged("PATH FOUND")) break;
            p.Do("click " + cell.name);
            // The question: the word shown in the box, with one part missing.
            p.Do("click " + Shown(Shown(p.Find("setWords")).gameObject).name, "wait 1.1");
        }
        Assert.False(p.Logged("BAD CLICK"));
        p.Do("wait 10");
        Assert.True(p.Logged("Score CondtructRoad: 100"));
        Assert.Equal("Interface_Capitol", p.Scene);
    }

    [Fact]
    public void RoadRunsFromColumnZeroToTheLastWithoutRevisiting()
    {
        for (int seed = 1; seed <= 10; seed++)
        {
            var p = new Play("CondtructRoad", seed);
            var road = p.Find("CondtructRoad").GetComponent<CondtructRoad>().goodPathElements
                .Select(go => go.name.Split('_').Skip(1).Select(int.Parse).ToArray()).ToList();
            Assert.Equal(0, road[0][1]);
            Assert.Equal(4, road.Last()[1]);
            // The ant's y is 3 - 1.5 × row; for row 2 that is 0.
            Assert.Equal(p.Find("ant1").transform.position.y, 3 - 1.5f * road[0][0]);
            Assert.Equal(p.Find("exit sign").transform.position.y, 3 - 1.5f * road.Last()[0]);
            // row*10 + col is unique because columns run 0 to 4, so equal counts mean no cell is
            // visited twice.
            Assert.Equal(road.Count, road.Select(t => t[0] * 10 + t[1]).Distinct().Count());
            for (int i = 1; i < road.Count; i++)
                Assert.Equal(1, Math.Abs(road[i][0] - road[i - 1][0]) + Math.Abs(road[i][1] - road[i - 1][1]));
        }
    }
}
