using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene table: each public static method NAMEScene builds the scene NAME (one file per game
/// under Scenes/); aliases give a scene a second name.
/// </summary>
public static partial class Scenes
{
    public static Dictionary<string, string> aliases = new Dictionary<string, string> {
        { "cap1game1", "ChickenMath" },
        { "cap1game2", "CalculateTime" },
        { "cap1game3", "ClimbingFox" },
    };
}
