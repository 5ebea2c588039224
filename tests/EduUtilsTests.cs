/*
 * Unit tests for EduUtils helpers, built directly without loading a scene. Randomizer draws
 * numbers from a range without repeats. GridRep finds cells and their neighbours, and GridPoint
 * compares by value. ObjectSequence shows one child at a time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using EduUtils.GameUtil;
using EduUtils.Visual;
using Xunit;

public class EduUtilsTests
{
    [Fact]
    public void RandomizerDrawsWithoutRepeatsResetsAndGivesBack()
    {
        // The range 2 to 5 is inclusive, so four draws give each number exactly once.
        Randomizer once = new Randomizer(2, 5, false);
        List<int> drawn = Enumerable.Range(0, 4).Select(i => once.getRandom()).ToList();
        Assert.Equal(new[] { 2, 3, 4, 5 }, drawn.OrderBy(n => n));
        Assert.False(once.randomRule.hasNumbersLeft());
        // An emptied Randomizer returns -1.
        Assert.Equal(-1, once.getRandom());

        // removeBlock(4) makes 4 drawable again, so it is the only number left.
        once.randomRule.removeBlock(4);
        Assert.Equal(4, once.getRandom());

        // An int[3] gives the range 0 to 2; a fourth draw still lands in that range and leaves 2
        // numbers, so the pool refilled before that draw.
        Randomizer auto = new Randomizer(new int[3]);
        for (int i = 0; i < 3; i++) auto.getRandom();
        Assert.InRange(auto.getRandom(), 0, 2);
        Assert.Equal(2, auto.randomRule.getNumbersLeft());
    }

    [Fact]
    public void GridRepGivesTheNeighboursInsideTheGridAndPointsCompareByValue()
    {
        GridRep grid = new GameObject("grid").AddComponent<GridRep>();
        // The grid has 2 rows of 3 cells, indexed as grid[row][column].
        grid.cells = new MultiDimensionalGameObjectArray[2];
        for (int i = 0; i < 2; i++)
            grid.cells[i] = new MultiDimensionalGameObjectArray { elements = new[] { new GameObject(), new GameObject(), new GameObject() } };

        Assert.Equal(new GridPoint(1, 2), grid.getPositionOfDirectChild(grid[1][2]));
        // An object outside the grid gives null.
        Assert.Null(grid.getPositionOfDirectChild(new GameObject()));
        // Only direct neighbours inside the grid count: the corner (0,0) has two, and (1,1) has
        // (0,1), (1,0) and (1,2).
        List<GridPoint> corner = grid.getNeighbors(new GridPoint(0, 0)).ToList();
        Assert.Equal(2, corner.Count);
        Assert.Contains(new GridPoint(1, 0), corner);
        Assert.Contains(new GridPoint(0, 1), corner);
        Assert.Equal(3, grid.getNeighbors(new GridPoint(1, 1)).Length);
        // Points are compared by their values, so swapped coordinates are not equal.
        Assert.NotEqual(new GridPoint(1, 0), new GridPoint(0, 1));
    }

    [Fact]
    public void ObjectSequenceShowsOneChild()
    {
        ObjectSequence seq = new GameObject("seq").AddComponent<ObjectSequence>();
        GameObject[] looks = { new GameObject("a"), new GameObject("b"), new GameObject("c") };
        foreach (GameObject look in looks) look.transform.parent = seq.transform;
        // Setting index 2 deactivates the other children.
        seq.setCurrentChildIndex(2);
        Assert.Equal(new[] { false, false, true }, looks.Select(l => l.activeSelf));
        Assert.Same(looks[2], seq.CurrentChild);
        // CurrentChildIndex is unsigned.
        Assert.Equal(2u, seq.CurrentChildIndex);
    }
}
