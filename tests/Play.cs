using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays a scene as a player would: typed commands through the host, the log kept.</summary>
public class Play
{
    public readonly List<string> log = new List<string>();

    public Play(string scene, int seed = 1)
    {
        Random.InitState(seed);
        PlayerLoop.log = log.Add;
        Host.Load(scene);
    }

    public Play Do(params string[] commands)
    {
        foreach (string c in commands) Host.Execute(c);
        return this;
    }

    /// <summary>Runs the commands; false if they have not ended after that many real seconds (a hang).</summary>
    public bool Within(int seconds, params string[] commands)
    {
        return System.Threading.Tasks.Task.Run(() => Do(commands)).Wait(seconds * 1000);
    }

    public bool Logged(string text) { return log.Any(l => l.Contains(text)); }

    public string Scene { get { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().name; } }

    public GameObject Find(string name) { return Host.Find(name); }

    /// <summary>The active scene objects with this name.</summary>
    public IEnumerable<GameObject> All(string name) { return PlayerLoop.objects.Where(go => go.activeInHierarchy && go.name == name); }
}
