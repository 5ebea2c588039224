using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    /// <summary>
    /// A 5x5 hex grid of cells "cell_ROW_COL", row 0 at the top, col 0 at the left; odd rows sit half
    /// a cell to the right. A cell shows "removed" (the mouse can't enter) or a look of grass. The
    /// "mouse" stands under its cell. Every click removes a cell and the mouse steps; a mouse on an
    /// edge cell escapes at the next click.
    /// </summary>
    public static void TrapTheMouseLevelManagerScene()
    {
        TrapTheMouseLevelManager game = Make.Add<TrapTheMouseLevelManager>("TrapTheMouseLevelManager");
        game.lifeHud = Make.Lives();
        game.clickFX = Make.Sound("click");
        game.goodFX = Make.Sound("good");
        game.badFX = Make.Sound("bad");
        // x: removed at the start, m: the mouse's cell.
        game.levels = new[] {
            mouseLevel("level1", ".....", ".xx..", ".xm..", ".xx..", "....."),
            mouseLevel("level2", ".....", ".xxx.", "..m..", ".xxx.", "....."),
        };
    }

    static TrapTheMouse mouseLevel(string name, params string[] rows)
    {
        TrapTheMouse level = Make.Prefab(Make.Add<TrapTheMouse>(name));
        level.goodEffectPrefab = Make.Effect("goodEffect", 1);
        level.poofEffectPrefab = Make.Effect("poof", 0.5f);
        level.grid = new MultiDimensionalSpriteArray[rows.Length];
        for (int i = 0; i < rows.Length; i++)
        {
            level.grid[i] = new MultiDimensionalSpriteArray { elements = new ObjectSequence[rows[i].Length] };
            for (int j = 0; j < rows[i].Length; j++)
            {
                float x = j - 2 + (i % 2) * 0.5f, y = (2 - i) * 0.87f;
                ObjectSequence cell = Make.Seq("cell_" + i + "_" + j, x, y, level.transform, "removed", "grass", "clover", "daisies");
                cell.children = new GameObject[4];
                for (int k = 0; k < 4; k++) cell.children[k] = cell.transform.GetChild(k).gameObject;
                cell.currentChildIndex = rows[i][j] == 'x' ? 0 : 1;
                cell.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.8f);
                cell.gameObject.AddComponent<CellController>();
                level.grid[i].elements[j] = cell;
                if (rows[i][j] == 'm')
                {
                    level.mouse = Make.Obj("mouse", x, y, cell.transform).transform;
                    level.mouseAnimator = level.mouse.gameObject.AddComponent<Animator>();
                }
            }
        }
        return level;
    }
}
