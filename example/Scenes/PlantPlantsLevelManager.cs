using System.Collections.Generic;
using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    /// <summary>
    /// Rows of pieces ("piece_ROW_COL"); a planted piece shows its "plant" child with a flower look.
    /// Each arrow plants from its first pieces rightwards along the row, until a planted piece or
    /// the row's end. A clicked arrow shows alpha=0.5. The clock arrow turns once in 20 s.
    /// Level 1: any order. Level 2: "arrow_left" stops one piece past a1 (a1's chain ends at a2),
    /// "arrow_top" plants both rows from column 2: it must come first.
    /// </summary>
    public static void PlantPlantsLevelManagerScene()
    {
        PlantPlantsLevelManager game = Make.Add<PlantPlantsLevelManager>("PlantPlantsLevelManager");
        game.lifeHUD = Make.Lives();
        game.clickFX = Make.Sound("click");
        game.goodFX = Make.Sound("good");
        game.badFX = Make.Sound("bad");
        game.plantFX = Make.Sound("plant");
        game.restartButton = Make.Button("restart", 6, 4);
        game.clockArrow = Make.Obj("clockArrow", -6, 3, Make.Obj("clock", -6, 3).transform).transform;
        game.levels = new[] {
            plantLevel("level1", new[] { 3 }, -1, ("arrow_left", -2, 0, 1, new[] { "1_1" }), ("arrow_top", 0, 1, 1, new[] { "1_2" })),
            plantLevel("level2", new[] { 3, 2 }, 1, ("arrow_left", -2, -0.5f, 2, new[] { "1_1", "2_1" }), ("arrow_top", 0, 1, 1, new[] { "1_2", "2_2" })),
        };
    }

    /// <summary>Rows of pieces at x = col - 2, y = -row + 1, each chained to its right; the piece "1_{finalAfter}"
    /// ends a chain one piece later (-1: none). Arrows: name, x, y, height, first pieces.</summary>
    static PlantPlants plantLevel(string name, int[] rows, int finalAfter, params (string name, float x, float y, float h, string[] first)[] arrows)
    {
        PlantPlants level = Make.Prefab(Make.Add<PlantPlants>(name));
        level.goodEffectPrefab = Make.Effect("goodEffect", 1);
        level.poofEffectPrefab = Make.Effect("poof", 0.5f);
        Dictionary<string, GameObject> pieces = new Dictionary<string, GameObject>();
        List<PieceController> controllers = new List<PieceController>();
        for (int r = 1; r <= rows.Length; r++)
            for (int c = 1; c <= rows[r - 1]; c++)
            {
                GameObject piece = Make.Obj("piece_" + r + "_" + c, c - 2, 1 - r, level.transform);
                ObjectSequence plant = Make.Seq("plant", c - 2, 1 - r, piece.transform, "tulip", "rose", "daisy");
                plant.children = new[] { plant.transform.GetChild(0).gameObject, plant.transform.GetChild(1).gameObject, plant.transform.GetChild(2).gameObject };
                plant.gameObject.SetActive(false);
                PieceController pc = piece.AddComponent<PieceController>();
                pc.isNextPieceFinal = r == 1 && c == finalAfter;
                pieces[piece.name] = piece;
                controllers.Add(pc);
            }
        foreach (PieceController pc in controllers)
            pieces.TryGetValue(pc.name.Substring(0, pc.name.Length - 1) + (pc.name[pc.name.Length - 1] - '0' + 1), out pc.nextPiece);
        level.pieces = controllers.ConvertAll(pc => pc.gameObject).ToArray();
        level.pieceControllers = controllers.ToArray();
        level.arrows = new ObjectSequence[arrows.Length];
        level.arrowControllers = new ArrowController[arrows.Length];
        for (int i = 0; i < arrows.Length; i++)
        {
            var a = arrows[i];
            ObjectSequence arrow = Make.Seq(a.name, a.x, a.y, level.transform, "arrow", "pressed");
            arrow.transform.GetChild(0).gameObject.AddComponent<SpriteRenderer>();
            arrow.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(1, a.h);
            level.arrows[i] = arrow;
            level.arrowControllers[i] = arrow.gameObject.AddComponent<ArrowController>();
            level.arrowControllers[i].firstPieces = System.Array.ConvertAll(a.first, p => pieces["piece_" + p]);
        }
        return level;
    }
}
