using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    /// <summary>
    /// Three words to click ("word1".."word3"), each showing one look: "good ..." or "bad ...".
    /// A good one drops the bomb above it, which scares ants off and moves "bar" left; every new
    /// ant moves it right (full at x 8.5, empty at -8.5).
    /// </summary>
    public static void ScareAntsWithBombsScene()
    {
        ScareAntsWithBombs game = Make.Add<ScareAntsWithBombs>("ScareAntsWithBombs");
        game.lifeHUD = Make.Lives();
        game.goodFX = Make.Sound("good");
        game.badFX = Make.Sound("bad");
        game.bamfFX = Make.Sound("bamf");
        game.starsEffectPrefab = Make.Effect("stars");

        string[] good = { "kind", "happy", "brave", "honest", "polite", "helpful", "gentle", "calm", "clever",
            "friendly", "patient", "generous", "careful", "cheerful", "tidy", "fair", "loyal", "caring" };
        string[] bad = { "rude", "lazy", "mean", "greedy" };
        string[] looks = new string[good.Length + bad.Length];
        for (int i = 0; i < looks.Length; i++) looks[i] = i < good.Length ? "good " + good[i] : "bad " + bad[i - good.Length];

        string[] colours = { "red", "green", "blue" };
        game.goodEffectPrefabs = new[] { Make.Effect("redBlast"), Make.Effect("greenBlast"), Make.Effect("blueBlast") };
        game.words = new ObjectSequence[3];
        game.bombs = new ObjectSequence[3];
        for (int i = 0; i < 3; i++)
        {
            game.words[i] = Make.Seq("word" + (i + 1), -5 + 5 * i, -4, null, looks);
            game.words[i].gameObject.AddComponent<BoxCollider2D>().size = new Vector2(3, 1);
            game.bombs[i] = Make.Seq("bomb" + (i + 1), -5 + 5 * i, game.bombsYCoord, null, colours);
        }

        game.antPrefab = Make.Prefab(Make.Obj("ant"));
        game.antPrefab.AddComponent<Animator>().state = "walk";
        game.barIndicator = Make.Obj("bar", 0, 4.5f).transform;
        game.antSpawnPositions = new[] {
            Make.Obj("antHole1", -10, -1).transform, Make.Obj("antHole2", 10, -1).transform,
            Make.Obj("antHole3", -10, -3).transform, Make.Obj("antHole4", 10, -3).transform };
    }
}
