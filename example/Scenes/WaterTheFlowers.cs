/*
 * Builds the watering game in three columns, at x -5, 0 and 5. Each column has a flower with an
 * Animator and a row of sum parts above it, a fly-to point, and a can button with tens and units
 * digits plus a water object that starts hidden. Every array is indexed by column, so flower i,
 * its numbers, can i and flyTo point i belong together.
 */
using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    /// <summary>
    /// Three flowers (top) and three cans (bottom). The wilting flower (anim=die) shows its sum
    /// "a_tens a_units + b_tens b_units = sum_tens sum_units" with one addend hidden; click the can
    /// ("can1".."can3") whose digits give the missing number. A hidden tens digit means 0.
    /// </summary>
    public static void WaterTheFlowersScene()
    {
        global::WaterTheFlowers game = Make.Add<global::WaterTheFlowers>("WaterTheFlowers");
        game.lifeHUD = Make.Lives();
        game.goodFX = Make.Sound("good");
        game.badFX = Make.Sound("bad");
        game.waterFX = Make.Sound("water");
        game.goodEffectPrefab = Make.Effect("goodEffect");

        int n = 3;
        game.cans = new GameObject[n];
        game.canWaterEffects = new GameObject[n];
        game.canNumbers = new MultiDimensionalSpriteArray[n];
        game.flowerAnimators = new Animator[n];
        game.flowerNumbers = new MultiDimensionalSpriteArray[n];
        game.plusSigns = new GameObject[n];
        game.equalSigns = new GameObject[n];
        game.waterCanFlyPositions = new Transform[n];
        // Of these eight parts, six are digits and two are the signs.
        string[] parts = { "a_tens", "a_units", "+", "b_tens", "b_units", "=", "sum_tens", "sum_units" };
        for (int i = 0; i < n; i++)
        {
            float x = -5 + 5 * i;
            Animator flower = Make.Add<Animator>("flower" + (i + 1), x, 1);
            game.flowerAnimators[i] = flower;
            ObjectSequence[] digits = new ObjectSequence[6];
            // j walks all eight parts, but d counts only the digits. So digits holds six entries:
            // 0-1 for the first addend, 2-3 for the second, 4-5 for the sum.
            for (int j = 0, d = 0; j < parts.Length; j++)
            {
                // Parts are 0.5 apart, starting 1.75 left of the flower. For x 0 they run from
                // -1.75 to 1.75.
                float dx = x - 1.75f + 0.5f * j;
                if (parts[j] == "+") game.plusSigns[i] = Make.Obj("+", dx, 2.5f, flower.transform);
                else if (parts[j] == "=") game.equalSigns[i] = Make.Obj("=", dx, 2.5f, flower.transform);
                else digits[d++] = Make.Digit(parts[j], dx, 2.5f, flower.transform);
            }
            game.flowerNumbers[i] = new MultiDimensionalSpriteArray { elements = digits };
            // The fly-to point sits 1.5 left of its flower, at y 1.5.
            game.waterCanFlyPositions[i] = Make.Obj("flyTo" + (i + 1), x - 1.5f, 1.5f).transform;

            GameObject can = Make.Button("can" + (i + 1), x, -3, null, 1.5f, 1.5f);
            game.cans[i] = can;
            // Each can shows a two-digit number, with tens at x - 0.25 and units at x + 0.25.
            game.canNumbers[i] = new MultiDimensionalSpriteArray { elements = new[] {
                Make.Digit("tens", x - 0.25f, -3, can.transform), Make.Digit("units", x + 0.25f, -3, can.transform) } };
            game.canWaterEffects[i] = Make.Obj("water", x, -3.5f, can.transform);
            game.canWaterEffects[i].SetActive(false);
        }
    }
}
