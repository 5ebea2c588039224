using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    /// <summary>
    /// The sign "first - second" (two digits each), six chickens "chicken1".."chicken6" each showing
    /// a two-digit number (tens, ones) and a hidden "bubble", six perches on the tree, the clock "hand"
    /// (one turn in clockTime seconds). Tap the chicken with the difference twice: select, then answer.
    /// Round 0 uses chicken2..chicken5, round 1 all six.
    /// </summary>
    public static void ChickenMathScene()
    {
        ChickenMath game = Make.Add<ChickenMath>("ChickenMath");
        game.lifeHUD = Make.Lives();
        game.goodFX = Make.Sound("good");
        game.badFX = Make.Sound("bad");
        game.chickenFX = Make.Sound("cluck");
        game.goodEffectPrefab = Make.Effect("goodEffect");

        Transform sign = Make.Obj("sign", 0, 3.5f).transform;
        game.firstNumbers = tensAndOnes("first", -2, 3.5f, sign);
        Make.Obj("minus", -1, 3.5f, sign);
        game.secondNumbers = tensAndOnes("second", 0, 3.5f, sign);
        game.clockArrowTransform = Make.Obj("hand", 6, 3.5f, Make.Obj("clock", 6, 3.5f).transform).transform;

        Transform tree = Make.Obj("tree", 0, 1.5f).transform;
        int n = 6;
        game.chickens = new GameObject[n];
        game.chickenAnimators = new Animator[n];
        game.bubbles = new GameObject[n];
        game.chickenNumbers = new MultiDimensionalSpriteArray[n];
        game.chickenFlyPositions = new Transform[n];
        for (int i = 0; i < n; i++)
        {
            float x = -5 + 2 * i;
            GameObject chicken = Make.Button("chicken" + (i + 1), x, -2, null, 1.5f, 1.5f);
            game.chickens[i] = chicken;
            game.chickenAnimators[i] = chicken.AddComponent<Animator>();
            game.chickenNumbers[i] = new MultiDimensionalSpriteArray { elements = tensAndOnes(null, x, -2, chicken.transform) };
            game.bubbles[i] = Make.Obj("bubble", x, -1, chicken.transform);
            game.bubbles[i].SetActive(false);
            game.chickenFlyPositions[i] = Make.Obj("perch" + (i + 1), x, 1.5f, tree).transform;
        }
    }

    /// <summary>Digits "tens" and "ones", under an object of that name if one is given.</summary>
    static ObjectSequence[] tensAndOnes(string name, float x, float y, Transform parent)
    {
        if (name != null) parent = Make.Obj(name, x, y, parent).transform;
        return new[] { Make.Digit("tens", x - 0.25f, y, parent), Make.Digit("ones", x + 0.25f, y, parent) };
    }
}
