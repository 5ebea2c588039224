using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    /// <summary>
    /// The sign "first + second" (two digits each), eight bricks "brick1".."brick8" each showing a
    /// two-digit number (tens, ones) and its "look" (alpha 0.5 once used), the clock "hand" (one turn
    /// in clockTime seconds), the fox, and the wall's six slots, two a row. Click bricks above the sum:
    /// each falls into the wall; a wrong brick or the clock running out lifts the fox one row.
    /// </summary>
    public static void ClimbingFoxScene()
    {
        ClimbingFox game = Make.Add<ClimbingFox>("ClimbingFox");
        game.goodFX = Make.Sound("good");
        game.badFX = Make.Sound("bad");
        game.brickFX = Make.Sound("brick");
        game.goodEffectPrefab = Make.Effect("goodEffect");

        game.sign = Make.Obj("sign", -2, 3.5f);
        game.firstNumbers = tensAndOnes("first", -3, 3.5f, game.sign.transform);
        Make.Obj("plus", -2, 3.5f, game.sign.transform);
        game.secondNumbers = tensAndOnes("second", -1, 3.5f, game.sign.transform);
        game.signDefaultPosition = Make.Obj("signShown", -2, 3.5f).transform;
        game.signHiddenPosition = Make.Obj("signHidden", -2, 7).transform;
        game.clockArrow = Make.Obj("hand", -6, 3.5f, Make.Obj("clock", -6, 3.5f).transform).transform;

        int n = 8;
        game.bricksToClick = new GameObject[n];
        game.brickToClickRenderers = new ObjectSequence[n];
        game.brickNumbers = new MultiDimensionalSpriteArray[n];
        for (int i = 0; i < n; i++)
        {
            float x = -6 + 1.5f * (i % 4), y = i < 4 ? -1.5f : -3;
            GameObject brick = Make.Button("brick" + (i + 1), x, y, null, 1.2f, 1);
            game.bricksToClick[i] = brick;
            game.brickToClickRenderers[i] = Make.Seq("look", x, y, brick.transform, "brick");
            game.brickToClickRenderers[i].transform.GetChild(0).gameObject.AddComponent<SpriteRenderer>();
            game.brickNumbers[i] = new MultiDimensionalSpriteArray { elements = tensAndOnes(null, x, y, brick.transform) };
        }

        game.brickPrefab = Make.Prefab(Make.Obj("wallBrick"));
        game.brickPrefab.AddComponent<SpriteRenderer>();
        // The first brick falls from brickSpawnPosition[1] (left), the next from [0], straight down into its slot.
        game.brickSpawnPosition = new[] { Make.Obj("spawnRight", 4, 4).transform, Make.Obj("spawnLeft", 3, 4).transform };
        Transform wall = Make.Obj("wall", 3.5f, -4).transform;
        game.brickPositions = new Transform[6];
        for (int i = 0; i < 6; i++) game.brickPositions[i] = Make.Obj("slot" + (i + 1), i % 2 == 0 ? 3 : 4, -4 + 0.5f * (i / 2), wall).transform;

        game.foxAnimator = Make.Add<Animator>("fox", 5.5f, -4);
        game.foxTransform = game.foxAnimator.transform;
    }
}
