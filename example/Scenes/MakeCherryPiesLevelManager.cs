using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    /// <summary>
    /// Two levels of fruit grids. A cell "cell_row_col" shows "ground" (or "blocked"), then its fruit if it has one:
    /// cherry, basket, dough, or pie (the last look, shown once three doughs merged). "next" shows the fruit a
    /// click puts down; three touching fruits of one kind merge into the next kind on the clicked cell. Each
    /// pie puts a "tick" on a pie "slot"; all slots ticked end the level. "replay" rebuilds the level.
    /// </summary>
    public static void MakeCherryPiesLevelManagerScene()
    {
        MakeCherryPiesLevelManager game = Make.Add<MakeCherryPiesLevelManager>("MakeCherryPiesLevelManager");
        game.clickFX = Make.Sound("click");
        game.goodFX = Make.Sound("good");
        game.replayButton = Make.Button("replay", 6, 4);
        GameObject fruit = Make.Prefab(fruitSeq(0, 0, null, 0).gameObject);
        GameObject tick = Make.Prefab(Make.Obj("tick"));
        game.levels = new MakeCherryPies[] {
            pieLevel("level1", fruit, tick, 1, "cc.", "..d", "bbd"),
            pieLevel("level2", fruit, tick, 2, "cc.cc.", "..d..d", "bbdbbd")
        };
    }

    static ObjectSequence fruitSeq(float x, float y, Transform parent, int look)
    {
        ObjectSequence seq = Make.Seq("fruit", x, y, parent, "cherry", "basket", "dough", "pie");
        seq.currentChildIndex = look;
        return seq;
    }

    /// <summary>A level prefab; each string is a grid row: c, b, d a fruit already there, "." a cell with no fruit.</summary>
    static MakeCherryPies pieLevel(string name, GameObject fruit, GameObject tick, int pies, params string[] rows)
    {
        MakeCherryPies level = Make.Prefab(Make.Add<MakeCherryPies>(name));
        level.fruitObjectPrefab = fruit;
        level.thickPrefab = tick;
        level.goodEffectPrefab = Make.Effect("goodEffect", 0.5f);
        level.puffEffectPrefab = Make.Effect("puffEffect", 0.3f);
        level.endEffectPrefab = Make.Effect("endEffect");
        level.rightObject = Make.Seq("next", 5, -2, level.transform, "cherry", "basket", "dough");
        level.rightObject.currentChildIndex = -1; // no fruit shown until the level's Start draws one
        level.sideObjects = new ObjectSequence[pies];
        for (int i = 0; i < pies; i++) level.sideObjects[i] = Make.Seq("slot", 5, 2 - i, level.transform, "pie slot");
        level.grid = Make.Add<GridRep>("grid", 0, 0, level.transform);
        level.grid.cells = new MultiDimensionalGameObjectArray[rows.Length];
        for (int i = 0; i < rows.Length; i++)
        {
            level.grid.cells[i] = new MultiDimensionalGameObjectArray { elements = new GameObject[rows[i].Length] };
            for (int j = 0; j < rows[i].Length; j++)
            {
                float x = -4 + j * 1.2f, y = 1.2f - i * 1.2f;
                ObjectSequence cell = Make.Seq("cell_" + i + "_" + j, x, y, level.grid.transform, "ground", "ground", "blocked");
                cell.gameObject.AddComponent<BoxCollider2D>();
                cell.children = new GameObject[] { cell.transform.GetChild(0).gameObject, cell.transform.GetChild(1).gameObject, cell.transform.GetChild(2).gameObject };
                if (rows[i][j] != '.') fruitSeq(x, y, cell.transform, "cbd".IndexOf(rows[i][j]));
                level.grid.cells[i].elements[j] = cell.gameObject;
            }
        }
        return level;
    }
}
