using System.Linq;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Phage against the computer. Each level holds shrooms named by a letter: the shown child of
    /// "colour" tells the owner (grey-free, blue-you, red-computer), "tens" and "ones" the bug count.
    /// `drag A B` sends half of A's bugs to B if B is linked to A (the links are listed in the
    /// level's name). Flying bugs show under "you" or "computer". "restart" rebuilds the level.
    /// </summary>
    public static void PhageLevelManagerScene()
    {
        Make.Camera();
        PhageLevelManager game = Make.Add<PhageLevelManager>("PhageLevelManager");
        game.goodFX = Make.Sound("good");
        game.badFX = Make.Sound("bad");
        game.resetartButton = Make.Button("restart", 7, 4);

        PhageBug[] bugs = { phageBug("yourBug", 0), phageBug("cpuBug", 1) };
        GameObject arrow = Make.Prefab(Make.Obj("arrow"));
        game.levels = new[] {
            phageLevel("level1 A-B B-C", bugs, arrow, "A -5 -1 0 10", "B 0 -1 1 4", "C 5 2 -1 0"),
            phageLevel("level2 A-B A-C B-C C-D", bugs, arrow, "A -5 -2 0 10", "B 0 3 -1 0", "C 5 -2 1 14", "D 0 -4 -1 0")
        };
    }

    static PhageBug phageBug(string name, int type)
    {
        PhageBug bug = Make.Prefab(Make.Add<PhageBug>(name));
        bug.type = type;
        bug.gameObject.AddComponent<CircleCollider2D>().radius = 0.2f;
        bug.gameObject.GetComponent<CircleCollider2D>().isTrigger = true;
        bug.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
        return bug;
    }

    /// <summary>A level prefab; each shroom is "NAME X Y OWNER COUNT" (owner -1 free, 0 you, 1 computer).</summary>
    static PhageShroomGame phageLevel(string name, PhageBug[] bugs, GameObject arrow, params string[] shrooms)
    {
        PhageShroomGame level = Make.Prefab(Make.Add<PhageShroomGame>(name));
        PhageHumanPlayer you = Make.Add<PhageHumanPlayer>("you", 0, 0, level.transform);
        you.arrowPrefab = arrow;
        Make.Add<PhageAIPlayer>("computer", 0, 0, level.transform).playerIndex = 1;

        foreach (string s in shrooms)
        {
            string[] f = s.Split(' ');
            float x = float.Parse(f[1]), y = float.Parse(f[2]);
            int owner = int.Parse(f[3]);
            PhageShroom shroom = Make.Add<PhageShroom>(f[0], x, y, level.transform);
            shroom.isOccupied = owner >= 0;
            shroom.bugPrefab = owner >= 0 ? bugs[owner] : null;
            shroom.colorIndex = owner + 1;
            shroom.currentBugCount = int.Parse(f[4]);
            shroom.shroomSprite = Make.Seq("colour", x, y, shroom.transform, "grey-free", "blue-you", "red-computer");
            shroom.shroomSprite.currentChildIndex = owner + 1;
            shroom.firstDigit = Make.Digit("tens", x - 0.3f, y + 0.8f, shroom.transform);
            shroom.lastDigit = Make.Digit("ones", x + 0.3f, y + 0.8f, shroom.transform);
            shroom.lastDigit.currentChildIndex = shroom.currentBugCount % 10;
            shroom.firstDigit.currentChildIndex = shroom.currentBugCount / 10;
            shroom.firstDigit.gameObject.SetActive(shroom.currentBugCount >= 10);
            GameObject physx = Make.Obj("physx", x, y, shroom.transform);
            physx.AddComponent<CircleCollider2D>().isTrigger = true;
            // In front (lower z) of the bugs and the trigger, so a press on a shroom always reaches it.
            Make.Button("MouseTarget", x, y, shroom.transform, 1.2f, 1.2f).transform.position = new Vector3(x, y, -1);
        }
        // The name lists the links, "A-B" both ways.
        foreach (string link in name.Split(' ').Skip(1))
        {
            PhageShroom a = level.transform.Find(link.Split('-')[0]).GetComponent<PhageShroom>();
            PhageShroom b = level.transform.Find(link.Split('-')[1]).GetComponent<PhageShroom>();
            a.connectedShrooms = (a.connectedShrooms ?? new PhageShroom[0]).Append(b).ToArray();
            b.connectedShrooms = (b.connectedShrooms ?? new PhageShroom[0]).Append(a).ToArray();
        }
        return level;
    }
}
