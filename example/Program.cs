using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using EduUtils.Visual;

/// <summary>
/// The host: does the engine's part. It builds scenes (Scenes.*Scene methods), reads typed commands
/// and steps the stand-in's player loop; the log is printed as it comes.
/// </summary>
public static class Host
{
    static Dictionary<GameObject, int> ids = new Dictionary<GameObject, int>();

    public static void Main(string[] args)
    {
        Load(args.Length > 0 ? args[0] : "CalculateTime");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Blank lines and lines starting with # (after leading spaces) are skipped, so command
            // scripts can carry notes; these lines are neither echoed nor run.
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            Execute(line);
        }
    }

    /// <summary>Registers every scene builder and loads the scene.</summary>
    public static void Load(string scene)
    {
        // Each public static parameterless method ending in "Scene" is registered without that
        // five-letter suffix, so ChickenMathScene becomes "ChickenMath".
        foreach (MethodInfo m in typeof(Scenes).GetMethods(BindingFlags.Public | BindingFlags.Static))
            if (m.Name.EndsWith("Scene") && m.GetParameters().Length == 0)
                PlayerLoop.scenes[m.Name.Substring(0, m.Name.Length - 5)] = (Action)m.CreateDelegate(typeof(Action));
        // An alias copies its target's delegate, so the target must already be registered above,
        // or the indexer throws KeyNotFoundException.
        foreach (var alias in Scenes.aliases) PlayerLoop.scenes[alias.Key] = PlayerLoop.scenes[alias.Value];
        ids.Clear();
        PlayerLoop.Boot(scene);
        PlayerLoop.Step();
    }

    /// <summary>One typed command: click, drag, hover, key, wait, show, load.</summary>
    public static void Execute(string line)
    {
        // A null separator splits on any whitespace, and RemoveEmptyEntries drops the gaps, so
        // "click   3  4" gives three tokens.
        string[] t = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (t.Length == 0) return;
        string[] a = t.Skip(1).ToArray();
        switch (t[0])
        {
            case "click":
                Vector2 p = points(a)[0];
                // Press and release each get their own Step, so the press is processed before the
                // release arrives.
                PlayerLoop.MouseMove(p); PlayerLoop.MouseDown(p); PlayerLoop.Step();
                PlayerLoop.MouseUp(p); PlayerLoop.Step();
                break;
            case "drag":
                List<Vector2> ends = points(a);
                // Only the first and last points are used; any points given between them are
                // ignored.
                Vector2 from = ends[0], to = ends[ends.Count - 1];
                PlayerLoop.MouseMove(from); PlayerLoop.MouseDown(from); PlayerLoop.Step();
                // Five moves at i/5 = 0.2, 0.4 … 1.0 walk the pointer in equal steps, and the last
                // one lands exactly on `to` before the release.
                for (int i = 1; i <= 5; i++) { PlayerLoop.MouseMove(Vector3.Lerp(from, to, i / 5f)); PlayerLoop.Step(); }
                PlayerLoop.MouseUp(to); PlayerLoop.Step();
                break;
            case "hover":
                PlayerLoop.MouseMove(points(a)[0]); PlayerLoop.Step();
                break;
            case "key":
                PlayerLoop.KeyDown((KeyCode)Enum.Parse(typeof(KeyCode), a[0], true));
                PlayerLoop.Step();
                break;
            case "wait":
                PlayerLoop.Run(num(a[0]));
                break;
            case "show":
                Console.Write(Show());
                break;
            case "load":
                // Clearing ids restarts show's numbering, so numbers from the old scene no longer
                // resolve.
                ids.Clear();
                PlayerLoop.LoadScene(a[0]);
                PlayerLoop.Step();
                break;
            default:
                Console.WriteLine("commands: click X Y | click NAME | click #N | drag X Y X2 Y2 | drag NAME NAME | hover X Y | key space | wait SECONDS | show | load SCENE");
                break;
        }
    }

    /// <summary>
    /// With the invariant culture, "0.5" parses the same under any locale.
    /// </summary>
    static float num(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    /// <summary>The points named: X Y pairs of numbers, or objects by name or by the number `show` gave (#N, or N alone).</summary>
    static List<Vector2> points(string[] a)
    {
        List<Vector2> result = new List<Vector2>();
        float x, y;
        for (int i = 0; i < a.Length; i++)
        {
            // Two numbers in a row form a point, so "drag 3 5" reads as the point (3, 5), not
            // objects #3 and #5. A lone trailing number falls through to Find.
            if (i + 1 < a.Length && float.TryParse(a[i], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
                && float.TryParse(a[i + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
            {
                result.Add(new Vector2(x, y));
                i++;
                continue;
            }
            GameObject go = Find(a[i]);
            if (go == null) Console.WriteLine("no object " + a[i]);
            Collider2D col = go == null ? null : go.GetComponent<Collider2D>();
            // An unknown object becomes (9999, 9999), far outside every scene's layout. A
            // collider's center is preferred so the point falls inside the clickable area.
            result.Add(go == null ? new Vector2(9999, 9999) : col != null ? (Vector2)col.bounds.center : (Vector2)go.transform.position);
        }
        return result;
    }

    /// <summary>An active scene object by the number `show` gave it, or by name.</summary>
    public static GameObject Find(string nameOrNumber)
    {
        int n;
        // A leading # is stripped, so "#3" and "3" both try show's numbers first. An all-digit
        // name with no matching number falls back to a name lookup. The null check skips destroyed
        // objects, which Unity compares equal to null.
        if (int.TryParse(nameOrNumber.TrimStart('#'), out n))
            foreach (var id in ids) if (id.Value == n && id.Key != null) return id.Key;
        // Active objects win; an inactive one with the same name is returned only if no active one
        // matches.
        return PlayerLoop.objects.FirstOrDefault(go => go.activeInHierarchy && go.name == nameOrNumber)
            ?? PlayerLoop.objects.FirstOrDefault(go => go.name == nameOrNumber);
    }

    /// <summary>The renderer's stand-in: each active object, numbered, with its position and z angle.</summary>
    public static string Show()
    {
        StringBuilder sb = new StringBuilder();
        foreach (GameObject go in PlayerLoop.objects)
            if (go.transform.parent == null && go.activeInHierarchy) show(go.transform, 0, sb);
        return sb.ToString();
    }

    static void show(Transform t, int depth, StringBuilder sb)
    {
        GameObject go = t.gameObject;
        int id;
        // A new object gets ids.Count + 1. Entries stay until a load, so a number keeps naming the
        // same object across show calls and is never reused.
        if (!ids.TryGetValue(go, out id)) ids[go] = id = ids.Count + 1;
        Vector3 p = t.position;
        sb.Append(new string(' ', depth * 2)).Append('[').Append(id).Append("] ").Append(go.name)
          .Append(string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##})", p.x, p.y));
        float z = t.eulerAngles.z;
        // Rotation, scale, animator state and alpha are printed only when they differ from their
        // defaults, which keeps untouched objects to one short line.
        if (Math.Abs(z) > 0.01f) sb.Append(string.Format(CultureInfo.InvariantCulture, " z={0:0.#}", z));
        if (t.localScale != Vector3.one) sb.Append(string.Format(CultureInfo.InvariantCulture, " scale=({0:0.##}, {1:0.##})", t.localScale.x, t.localScale.y));
        Animator anim = go.GetComponent<Animator>();
        if (anim != null && anim.state != "") sb.Append(" anim=" + anim.state);
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        if (sr != null && sr.color.a < 1) sb.Append(string.Format(CultureInfo.InvariantCulture, " alpha={0:0.##}", sr.color.a));
        sb.Append('\n');
        // Any parent reached here is active, so checking activeSelf on each child is enough to
        // skip inactive subtrees.
        foreach (Transform c in t) if (c.gameObject.activeSelf) show(c, depth + 1, sb);
    }
}
