using UnityEngine;
using EduUtils.Visual;

public static partial class Scenes
{
    /// <summary>
    /// Two tube levels. Each tube shows its "top" point, then its slots from top to bottom; a ball in a
    /// slot shows its colour (red, green, blue). Click a tube to lift its top ball, then a tube to drop
    /// it; "replay" rebuilds the level.
    /// </summary>
    public static void LyfoesLevelManagerScene()
    {
        LyfoesLevelManager game = Make.Add<LyfoesLevelManager>("LyfoesLevelManager");
        game.clickFX = Make.Sound("click");
        game.goodFX = Make.Sound("good");
        game.badFX = Make.Sound("bad");
        game.replayButton = Make.Button("replay", 6, 4);
        ParticleSystemCleaner effect = Make.Effect("goodEffect");
        game.levels = new Lyfoes[] {
            tubeLevel("level1", effect, 2, "brr", "rbb", ""),
            tubeLevel("level2", effect, 3, "rg", "br", "gb", "")
        };
    }

    /// <summary>A level prefab; each string is a tube's balls from top to bottom, all tubes as tall as the longest.</summary>
    static Lyfoes tubeLevel(string name, ParticleSystemCleaner effect, int fullTubes, params string[] tubes)
    {
        Lyfoes level = Make.Prefab(Make.Add<Lyfoes>(name));
        level.goodEffectPrefab = effect;
        level.numberOfFullTubes = fullTubes;
        level.tubes = new GameObject[tubes.Length];
        level.tubeControllers = new TubeController[tubes.Length];
        int size = 0;
        foreach (string t in tubes) size = System.Math.Max(size, t.Length);
        for (int i = 0; i < tubes.Length; i++)
        {
            float x = (i - (tubes.Length - 1) / 2f) * 2.5f;
            GameObject tube = Make.Button("tube" + (i + 1), x, 0, level.transform, 1, size + 1);
            TubeController tc = tube.AddComponent<TubeController>();
            tc.topPosition = Make.Obj("top", x, size / 2f + 1, tube.transform).transform;
            tc.positions = new Transform[size];
            for (int s = 0; s < size; s++) tc.positions[s] = Make.Obj("slot", x, (size - 1) / 2f - s, tube.transform).transform;
            tc.balls = new ObjectSequence[tubes[i].Length];
            for (int b = 0; b < tubes[i].Length; b++)
            {
                Transform slot = tc.positions[size - tubes[i].Length + b];
                tc.balls[b] = Make.Seq("ball", x, slot.position.y, slot, "red", "green", "blue");
                tc.balls[b].currentChildIndex = "rgb".IndexOf(tubes[i][b]);
            }
            level.tubes[i] = tube;
            level.tubeControllers[i] = tc;
        }
        return level;
    }
}
