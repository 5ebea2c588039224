using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    /// <summary>
    /// Eight cheeses in a row ("cheese1".."cheese8"), each with a plate and a "number" (tens, units;
    /// a hidden tens digit means 0). The cat starts on the lowest number; click the cheeses in
    /// ascending order. Used numbers fly to the top-row slots. Three stages: the end cheeses are
    /// hidden in the first, the last one in the second.
    /// </summary>
    public static void JumpingCatScene()
    {
        global::JumpingCat game = Make.Add<global::JumpingCat>("JumpingCat");
        game.lifeHud = Make.Lives();
        game.goodFX = Make.Sound("good");
        game.badFX = Make.Sound("bad");
        game.goodEffectPrefab = Make.Effect("goodEffect");
        game.finalGoodEffectPrefab = Make.Effect("finalGoodEffect", 2);

        GameObject cat = Make.Obj("cat", 0, 4);
        game.catTransform = cat.transform;
        game.catAnimator = cat.AddComponent<Animator>();

        int n = 8;
        game.cheeses = new GameObject[n];
        game.numberPlates = new GameObject[n];
        game.upNumberBgs = new GameObject[n];
        game.cheeseDigits = new Transform[n];
        game.numbers = new MultiDimensionalSpriteArray[n];
        for (int i = 0; i < n; i++)
        {
            // Cheeses stand so the cat's drop (top + cheeseTopYOffset) and its jumps (catOriginalYOnCheese) meet.
            float x = -7 + 2 * i, y = game.catOriginalYOnCheese - game.cheeseTopYOffset;
            GameObject cheese = Make.Button("cheese" + (i + 1), x, y, null, 1.5f, 1);
            game.cheeses[i] = cheese;
            game.numberPlates[i] = Make.Obj("plate", x, y - 0.6f, cheese.transform);
            Transform number = Make.Obj("number", x, y - 0.6f, cheese.transform).transform;
            game.cheeseDigits[i] = number;
            game.numbers[i] = new MultiDimensionalSpriteArray { elements = new[] {
                Make.Digit("tens", x - 0.2f, y - 0.6f, number), Make.Digit("units", x + 0.2f, y - 0.6f, number) } };
            game.upNumberBgs[i] = Make.Obj("slot" + (i + 1), x, 3);
            game.upNumberBgs[i].SetActive(false);
        }
    }
}
