/*
 * Builds the bird game: five letter buttons, a picture sequence and a word sequence with one child
 * per word, the scare device and four bird spawn points. Each button is named by its letter, and
 * each word's gap holds a child named by its missing first letter. A clicked button can therefore
 * be matched to the gap by name. Every first letter of the words appears in letters.
 */
using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    /// <summary>
    /// "picture" shows the thing, "word" shows it with a letter missing ("_AT"); the gap's child is
    /// named by the missing letter. Click that letter button (A..): the birds fly off.
    /// </summary>
    public static void ScareTheBirdsScene()
    {
        ScareTheBirds game = Make.Add<ScareTheBirds>("ScareTheBirds");
        game.lifeHUD = Make.Lives();
        game.scareFX = Make.Sound("scare");
        game.goodFX = Make.Sound("good");
        game.badFX = Make.Sound("bad");
        game.goodEffectPrefab = Make.Effect("goodEffect", 2);
        game.maxBirds = 10;

        string letters = "CDHPS";
        game.letterButtons = new GameObject[letters.Length];
        for (int i = 0; i < letters.Length; i++)
        {
            // Buttons sit 2 apart, at x -4 to 4. Each has normal, hover and pressed looks.
            ObjectSequence button = Make.Seq(letters[i].ToString(), -4 + 2 * i, -4, null, "normal", "hover", "pressed");
            button.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
            button.gameObject.AddComponent<LeterButtonController>().thisSequence = button;
            game.letterButtons[i] = button.gameObject;
        }

        string[] words = { "CAT", "DOG", "HAT", "PIG", "SUN" };
        game.picture = Make.Add<ObjectSequence>("picture", 0, 0);
        game.word = Make.Add<ObjectSequence>("word", 0, -2);
        foreach (string w in words)
        {
            Make.Obj(w.ToLower(), 0, 0, game.picture.transform);
            // For "CAT" this makes "_AT" under word, with a child "C" 0.5 to the left of it. Only
            // the first letter is ever taken out.
            Make.Obj(w[0].ToString(), -0.5f, -2, Make.Obj("_" + w.Substring(1), 0, -2, game.word.transform).transform);
        }

        game.scareDeviceAnimator = Make.Add<Animator>("scareDevice", 0, -3);
        game.scareDeviceAnimator.state = "idle";
        game.birdPrefab = Make.Prefab(Make.Obj("bird"));
        // There are two spawn points on each side, at x -11 and x 11, at heights 4 and 1.
        game.birdSpawnPositions = new[] {
            Make.Obj("birdStart1", -11, 4).transform, Make.Obj("birdStart2", 11, 4).transform,
            Make.Obj("birdStart3", -11, 1).transform, Make.Obj("birdStart4", 11, 1).transform };
    }
}
