using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene table: each public static method NAMEScene builds the scene NAME (one file per game
/// under Scenes/); aliases give a scene a second name.
/// </summary>
public static partial class Scenes
{
    public static Dictionary<string, string> aliases = new Dictionary<string, string>();

    /// <summary>The chapter screen, where every game's die lands.</summary>
    public static void Interface_CapitolScene()
    {
        Make.Obj("chapter 1");
    }
}
