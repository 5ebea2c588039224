/*
 * Builds the fox word game: the game component gets lives, sounds and an effect, then two
 * backgrounds, the running fox, the cage, the hidden chickens and fight objects, and a word board.
 * Each word gets its own child under "word", holding one part sequence per syllable. Each of the
 * four pictures gets every word as a possible look, a click box and a PictureController that
 * shares one highlight. wordParts[i] and looks[i] come from the same word, so the parts and the
 * picture look that spells them share index i.
 */
using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    /// <summary>
    /// "word" shows one word as its scrambled parts (part1.. each show one part); the four pictures
    /// ("picture1".."picture4") each show one look named by a word: click the one the parts spell.
    /// "highlight" sits on the hovered picture.
    /// </summary>
    public static void RunningFoxScene()
    {
        RunningFox game = Make.Add<RunningFox>("RunningFox");
        game.lifeHUD = Make.Lives();
        game.goodFX = Make.Sound("good");
        game.badFX = Make.Sound("bad");
        game.fightFX = Make.Sound("fight");
        game.goodEffectPrefab = Make.Effect("goodEffect");

        // The second background starts 10 units to the right of the first, at x 0 and x 10.
        game.movingBgs = new[] { Make.Obj("background1", 0, 0).transform, Make.Obj("background2", 10, 0).transform };
        game.foxAnimator = Make.Add<Animator>("fox", -4, -3);
        game.foxAnimator.state = "run";
        game.cage = Make.Seq("cage", -4, 8, null, "cage", "lastCage");
        game.chickens = Make.Obj("chickens", 12, -3);
        game.chickens.SetActive(false);
        game.fighting = Make.Obj("fighting", -4, -3);
        game.fighting.SetActive(false);

        // Words have different numbers of parts, so "TO","MA","TO" gets three parts and the others
        // two. Each wordParts element array is sized to its own word.
        string[][] words = {
            new[] { "TI", "GER" }, new[] { "AP", "PLE" }, new[] { "LE", "MON" },
            new[] { "RAB", "BIT" }, new[] { "TO", "MA", "TO" } };
        game.board = Make.Obj("board");
        game.word = Make.Add<ObjectSequence>("word", 0, 3, game.board.transform);
        game.wordParts = new MultiDimensionalSpriteArray[words.Length];
        string[] looks = new string[words.Length];
        for (int i = 0; i < words.Length; i++)
        {
            // The look name is the joined parts in lower case, so "TI" and "GER" give "tiger". A
            // picture's look must be spelled exactly like this.
            looks[i] = string.Concat(words[i]).ToLower();
            Transform w = Make.Obj("word" + (i + 1), 0, 3, game.word.transform).transform;
            game.wordParts[i] = new MultiDimensionalSpriteArray { elements = new ObjectSequence[words[i].Length] };
            for (int j = 0; j < words[i].Length; j++)
                game.wordParts[i].elements[j] = Make.Seq("part" + (j + 1), -1 + j, 3, w, words[i]);
        }

        // The highlight starts at y -10, below the board.
        Transform highlight = Make.Obj("highlight", 5, -10).transform;
        game.picturesToClick = new GameObject[4];
        game.pictures = new ObjectSequence[4];
        for (int i = 0; i < 4; i++)
        {
            // The pictures sit 4 apart, at x -6, -2, 2 and 6.
            game.pictures[i] = Make.Seq("picture" + (i + 1), -6 + 4 * i, 0, game.board.transform, looks);
            game.picturesToClick[i] = game.pictures[i].gameObject;
            game.picturesToClick[i].AddComponent<BoxCollider2D>().size = new Vector2(3, 3);
            game.picturesToClick[i].AddComponent<PictureController>().hoverTransform = highlight;
        }
    }
}
