using System.Linq;
using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    /// <summary>
    /// A 3x5 grid of cells `cell_row_col` (top row 0): each shows one look, "straight" (z=0 across,
    /// z=90 up-down) or "corner" (z turns it) are road, and a "cover" on top until cleared. The ants
    /// stand at the start row, the exit sign at the end row. Click a road cell: the box shows a
    /// word with a missing part ("ba-?-na" under the word "banana"); click that word's button.
    /// </summary>
    public static void CondtructRoadScene()
    {
        CondtructRoad game = Make.Add<CondtructRoad>("CondtructRoad");
        game.lifeHUD = Make.Lives();
        game.clickFX = Make.Sound("click");
        game.goodFX = Make.Sound("good");
        game.badFX = Make.Sound("bad");
        game.goodEffectPrefab = Make.Effect("goodEffect");

        string[] looks = { "grass", "stones", "bush", "flowers", "tree", "pond", "sand", "straight", "log", "corner" };
        int rows = 3, cols = 5;
        game.grid = new MultiDimensionalSpriteArray[rows];
        game.antPositions = new Transform[rows];
        game.exitSignPositions = new Transform[rows];
        for (int i = 0; i < rows; i++)
        {
            float y = 3 - 1.5f * i;
            game.grid[i] = new MultiDimensionalSpriteArray { elements = new ObjectSequence[cols] };
            for (int j = 0; j < cols; j++)
            {
                float x = -3 + 1.5f * j;
                ObjectSequence cell = Make.Seq("cell_" + i + "_" + j, x, y, null, looks);
                cell.children = cell.transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
                Make.Obj("cover", x, y, cell.transform);
                cell.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1.4f, 1.4f);
                game.grid[i].elements[j] = cell;
            }
            game.antPositions[i] = Make.Obj("start" + i, -5, y).transform;
            game.exitSignPositions[i] = Make.Obj("exit" + i, 4.5f, y).transform;
        }
        game.exitSign = Make.Obj("exit sign", 4.5f, 3).transform;

        game.ants = new Transform[2];
        game.antControllers = new AntController[2];
        for (int i = 0; i < 2; i++)
        {
            AntController ant = Make.Add<AntController>("ant" + (i + 1), -5 - i, 0);
            ant.thisTransform = ant.transform;
            ant.antAnimator = ant.gameObject.AddComponent<Animator>();
            ant.exitSign = game.exitSign;
            game.ants[i] = ant.transform;
            game.antControllers[i] = ant;
        }

        // Per set: four words, each split in three parts; a look hides one part ("?", its child 0).
        string[] setNames = { "fruits", "animals" };
        string[][] words = {
            new[] { "ba-na-na", "pa-pa-ya", "to-ma-to", "ap-ri-cot" },
            new[] { "go-ril-la", "kan-ga-roo", "e-le-phant", "cro-co-dile" } };
        game.box = Make.Obj("box", 0, -3);
        game.sets = Make.Add<ObjectSequence>("sets", 0, -4, game.box.transform);
        game.setClickables = new MultiDimensionalGameObjectArray[2];
        for (int s = 0; s < 2; s++)
        {
            Transform panel = Make.Obj(setNames[s], 0, -4, game.sets.transform).transform;
            game.setClickables[s] = new MultiDimensionalGameObjectArray {
                elements = words[s].Select((w, k) => Make.Button(w.Replace("-", ""), -4.5f + 3 * k, -4, panel, 2, 1)).ToArray() };
        }
        game.sets.children = game.sets.transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
        game.setWords = Make.Add<ObjectSequence>("setWords", 0, -2, game.box.transform);
        game.setWordSequences = new ObjectSequence[2];
        game.setWordParts = new MultiDimensionalSpriteArray[2];
        for (int s = 0; s < 2; s++)
        {
            game.setWordSequences[s] = Make.Add<ObjectSequence>(setNames[s] + " words", 0, -2, game.setWords.transform);
            game.setWordParts[s] = new MultiDimensionalSpriteArray { elements = words[s].Select(w => {
                string[] parts = w.Split('-');
                ObjectSequence word = Make.Add<ObjectSequence>(w.Replace("-", ""), 0, -2, game.setWordSequences[s].transform);
                for (int k = 0; k < parts.Length; k++)
                    Make.Obj("?", 0, -2, Make.Obj(string.Join("-", parts.Select((q, n) => n == k ? "?" : q)), 0, -2, word.transform).transform);
                word.children = word.transform.Cast<Transform>().Select(t => t.gameObject).ToArray();
                return word;
            }).ToArray() };
        }
        game.box.SetActive(false);
    }
}
