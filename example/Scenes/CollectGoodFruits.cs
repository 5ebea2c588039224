using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// A fruit appears every second; its "hand" turns once round clockwise in its life (6 s). Click a
    /// fruit (click #N) while its hand points into the "good zone" below it (hand z between about 116
    /// and 244) to grow "greenBar", else it shrinks; it also shrinks every 2 s. The bird flying across
    /// eats the fruits it meets. greenBar x scale past 0.98 wins, under 0.02 loses.
    /// </summary>
    public static void CollectGoodFruitsScene()
    {
        CollectGoodFruits game = Make.Add<CollectGoodFruits>("CollectGoodFruits");
        game.fruitSpawnTime = 1f;
        game.goodFX = Make.Sound("good");
        game.badFX = Make.Sound("bad");
        game.bamfFX = Make.Sound("bamf");
        game.goodEffectPrefab = Make.Effect("goodEffect");
        game.puffEffectPrefab = Make.Effect("puff");

        GameObject fruit = Make.Prefab(Make.Button("fruit", 0, 0));
        Transform hand = Make.Obj("hand", 0, 0, fruit.transform).transform;
        Make.Obj("tip", 0, 0.5f, hand);
        Make.Obj("good zone", 0, -0.5f, fruit.transform);
        game.fruitPrefab = fruit;

        game.bird = Make.Button("bird", game.birdXCoordToFly, 0);
        game.bird.GetComponent<BoxCollider2D>().isTrigger = true;
        game.birdTransform = game.bird.transform;

        game.greenBar = Make.Obj("greenBar", 0, 4.7f).transform;
        game.greenBar.localScale = new Vector3(0.5f, 1, 1);
    }
}
