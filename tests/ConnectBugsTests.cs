/*
 * Plays ConnectBugs. Each clickable bug shows one look, one word group and one word, and word
 * indexes 2k and 2k+1 form a pair. Bugs reads this state from the active children, Click waits
 * until a bug is uncovered before clicking its position, and Match clicks the first bug and then
 * its partner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ConnectBugsTests
{
    /// <summary>A bug as `show` gives it: its look, its group, its word; words 2k and 2k+1 of a group are a pair.</summary>
    class Bug
    {
        public GameObject go;
        public string look, group;
        public int word;
    }

    static Transform Shown(Transform t) { return t.Cast<Transform>().First(c => c.gameObject.activeSelf); }

    static List<Bug> Bugs(Play p)
    {
        // Bugs whose collider is disabled are left out, since they can no longer be clicked.
        return p.All("bug(Clone)").Where(b => b.GetComponent<Collider2D>().enabled).Select(b => {
            // Each level is the active child of the one above it: the bug's look, the look's
            // group, then the group's word.
            Transform look = Shown(b.transform), group = Shown(look), word = Shown(group);
            // The word index is the active word's position among the group's children.
            return new Bug { go = b, look = look.name, group = group.name, word = group.Cast<Transform>().ToList().IndexOf(word) };
        }).ToList();
    }

    /// <summary>Clicks the bug where it is, once no other bug covers it.</summary>
    static void Click(Play p, GameObject bug)
    {
        // The test waits while any other bug is closer than 0.7 units, so the click lands on this
        // bug.
        while (p.All("bug(Clone)").Any(o => o != bug && Vector3.Distance(o.transform.position, bug.transform.position) < 0.7f))
            p.Do("wait 0.1");
        Vector3 v = bug.transform.position;
        p.Do(FormattableString.Invariant($"click {v.x} {v.y}"));
    }

    static void Match(Play p)
    {
        List<Bug> bugs = Bugs(p);
        Click(p, bugs[0].go);
        // word ^ 1 flips the lowest bit, which pairs 4 with 5 and 3 with 2.
        Click(p, bugs.First(b => b.word == (bugs[0].word ^ 1)).go);
        p.Do("wait 2.1");
    }

    [Fact]
    public void MatchingEveryPairWins()
    {
        var p = new Play("ConnectBugs", 1);
        for (int i = 0; i < 10; i++) Match(p);
        Assert.False(p.Logged("BAD MATCH"));
        Assert.True(p.Logged("Score ConnectBugs: 100"));
        Assert.Equal("Interface_Capitol", p.Scene);
    }

    static void AssertPairs(Play p, string group, bool sameLook)
    {
        List<Bug> bugs = Bugs(p);
        // Eight bugs make four pairs.
        Assert.Equal(8, bugs.Count);
        foreach (Bug a in bugs)
        {
            Assert.Equal(group, a.group);
            // For synonyms both bugs in a pair share a look; for antonyms their looks differ.
            Assert.Equal(sameLook, a.look == bugs.Single(b => b.word == (a.word ^ 1)).look);
        }
    }

    [Fact]
    public void PairsAreSynonymsOfOneLookThenAntonymsOfBothLooks()
    {
        var p = new Play("ConnectBugs", 2);
        AssertPairs(p, "synonyms", true);
        List<Bug> bugs = Bugs(p);
        Click(p, bugs[0].go);
        // A different word/2 means the second bug belongs to another pair.
        Click(p, bugs.First(b => b.word / 2 != bugs[0].word / 2).go);
        Assert.True(p.Logged("BAD MATCH"));
        // One bad match leaves two life objects active.
        Assert.Equal(2, PlayerLoop.objects.Count(go => go.activeInHierarchy && go.name.StartsWith("life")));
        for (int i = 0; i < 5; i++) Match(p);
        Assert.Equal(5, p.log.Count(l => l.Contains("GOOD MATCH")));
        // After five good matches the bugs switch to the antonyms group.
        AssertPairs(p, "antonyms", false);
    }
}
