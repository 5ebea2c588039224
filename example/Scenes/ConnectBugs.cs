using System.Linq;
using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    /// <summary>
    /// Bugs wander about, each showing its look ("dotted" or "striped"), its group ("synonyms",
    /// later "antonyms") and a word. Click two bugs whose words are synonyms (in the second part,
    /// antonyms: "big" and "small") by their word or number. A selected bug's sprite shows alpha=0.5.
    /// </summary>
    public static void ConnectBugsScene()
    {
        ConnectBugs game = Make.Add<ConnectBugs>("ConnectBugs");
        game.lifeHUD = Make.Lives();
        game.goodFX = Make.Sound("good");
        game.badFX = Make.Sound("bad");
        game.clickFX = Make.Sound("click");
        game.midro = Make.Sound("now antonyms", 2);
        game.puff1EffectPrefab = Make.Effect("puff1");
        game.puff2EffectPrefab = Make.Effect("puff2");
        game.dotPrefab = Make.Prefab(Make.Obj("dot"));

        // Words 2k and 2k+1 of a group are a pair. Antonyms: a dotted word's opposite is the
        // striped word at its pair index (big 0 -> small 1, fast 1 -> slow 0).
        string[] synonyms = { "big", "large", "glad", "happy", "quick", "fast", "little", "small", "begin", "start" };
        string[][] antonyms = {
            new[] { "big", "fast", "hot", "happy", "full", "tall", "early", "open", "wet", "loud" },
            new[] { "slow", "small", "sad", "cold", "short", "empty", "closed", "late", "quiet", "dry" } };
        GameObject bug = Make.Obj("bug");
        string[] variants = { "dotted", "striped" };
        for (int v = 0; v < 2; v++)
        {
            Transform variant = Make.Obj(variants[v], 0, 0, bug.transform).transform;
            ObjectSequence groups = variant.gameObject.AddComponent<ObjectSequence>();
            groups.children = new[] { Make.Seq("synonyms", 0, 0, variant, synonyms), Make.Seq("antonyms", 0, 0, variant, antonyms[v]) }
                .Select(g => { g.children = g.transform.Cast<Transform>().Select(t => t.gameObject).ToArray(); return g.gameObject; }).ToArray();
            GameObject sprite = Make.Obj("sprite", 0, 0, variant);
            sprite.AddComponent<SpriteRenderer>();
            sprite.AddComponent<Animator>();
        }
        bug.AddComponent<ObjectSequence>();
        CircleCollider2D col = bug.AddComponent<CircleCollider2D>();
        col.radius = 0.6f;
        col.isTrigger = true;
        bug.AddComponent<BugController>();
        bug.AddComponent<LayerOffset>().layerOffsetTag = "bugs";
        game.bugPrefab = Make.Prefab(bug);

        game.spawnPoints = new Transform[9];
        for (int i = 0; i < 9; i++) game.spawnPoints[i] = Make.Obj("spawn" + i, -6 + 6 * (i % 3), -3 + 3 * (i / 3)).transform;
    }
}
