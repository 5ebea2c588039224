using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    /// <summary>
    /// Three chickens lay good eggs ("good_egg"), the fourth, "badChicken", bad ones ("bad_egg"); they fall
    /// onto the pan the dog holds in its hand. A click anywhere tilts the hand (z=90: eggs fall through to
    /// the bottom) or straightens it (z=0: the pan catches). "progress" shrinks from x scale 1 as good eggs
    /// are caught; a bad egg caught sets it back. Empty bar wins.
    /// </summary>
    public static void CatchEggsScene()
    {
        CatchEggs game = Make.Add<CatchEggs>("CatchEggs");
        game.goodFX = Make.Sound("good");
        game.badFX = Make.Sound("bad");
        game.chickenFX = Make.Sound("chicken");
        game.goodEffectPrefab = Make.Effect("goodEffect");
        game.goodEggBreakEffectPrefab = Make.Effect("goodEggBreak", 0.4f);
        game.badEggBreakEffectPrefab = Make.Effect("badEggBreak", 0.4f);
        game.goodEggPrefab = eggPrefab("good_egg");
        game.badEggPrefab = eggPrefab("bad_egg");

        string[] chickens = { "chicken1", "chicken2", "chicken3", "badChicken" };
        game.chickenAnimators = new Animator[chickens.Length];
        game.chickenTransforms = new Transform[chickens.Length];
        for (int i = 0; i < chickens.Length; i++)
        {
            game.chickenAnimators[i] = Make.Add<Animator>(chickens[i], -6 + 4 * i, 4);
            game.chickenTransforms[i] = game.chickenAnimators[i].transform;
        }

        Transform dog = Make.Obj("dog", 0, -3).transform;
        game.dogHead = Make.Seq("head", 0, -2, dog, "calm", "yuck", "happy");
        game.dogHandTransform = Make.Obj("hand", 0, -2.5f, dog).transform;
        game.fryingPan = Make.Seq("pan", 0, -2.5f, game.dogHandTransform, "empty pan", "omelette1", "omelette2", "omelette3", "omelette4", "omelette5");
        BoxCollider2D pan = game.fryingPan.gameObject.AddComponent<BoxCollider2D>();
        pan.size = new Vector2(16, 0.5f);
        pan.isTrigger = true;
        game.eggBreakPosition = game.fryingPan.transform;

        game.bottom = Make.Obj("bottom", 0, -5);
        BoxCollider2D bottom = game.bottom.AddComponent<BoxCollider2D>();
        bottom.size = new Vector2(20, 0.5f);
        bottom.isTrigger = true;
        game.progressBar = Make.Obj("progress", 0, 4.7f).transform;
    }

    static GameObject eggPrefab(string name)
    {
        GameObject egg = Make.Prefab(Make.Obj(name));
        egg.AddComponent<Rigidbody2D>();
        egg.AddComponent<CircleCollider2D>().radius = 0.3f;
        return egg;
    }
}
