using System.Collections.Generic;
using UnityEngine;
using EduUtils.Common;
using EduUtils.Interface;
using EduUtils.Visual;

/// <summary>
/// Small builders for the scenes: objects in a hierarchy, click targets, sequences of looks named
/// so `show` tells what they mean, prefabs, and blank placeholders for art and sounds.
/// </summary>
public static class Make
{
    /// <summary>An object at a world point, under the parent if one is given.</summary>
    public static GameObject Obj(string name, float x = 0, float y = 0, Transform parent = null)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    public static T Add<T>(string name, float x = 0, float y = 0, Transform parent = null) where T : Component
    {
        return Obj(name, x, y, parent).AddComponent<T>();
    }

    /// <summary>An object with a box collider, so it can be clicked.</summary>
    public static GameObject Button(string name, float x, float y, Transform parent = null, float w = 1, float h = 1)
    {
        GameObject go = Obj(name, x, y, parent);
        go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
        return go;
    }

    /// <summary>An ObjectSequence whose children are named looks; the first is shown.</summary>
    public static ObjectSequence Seq(string name, float x, float y, Transform parent, params string[] looks)
    {
        GameObject go = Obj(name, x, y, parent);
        foreach (string look in looks) Obj(look, x, y, go.transform);
        return go.AddComponent<ObjectSequence>();
    }

    static readonly string[] digitNames = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };

    /// <summary>A digit: a sequence of the looks "0".."9".</summary>
    public static ObjectSequence Digit(string name, float x, float y, Transform parent = null)
    {
        return Seq(name, x, y, parent, digitNames);
    }

    /// <summary>Marks the object as a prefab: it never runs, its copies do.</summary>
    public static T Prefab<T>(T c) where T : Component
    {
        PlayerLoop.MarkPrefab(c.gameObject);
        return c;
    }

    public static GameObject Prefab(GameObject go)
    {
        PlayerLoop.MarkPrefab(go);
        return go;
    }

    /// <summary>A blank sound of the given length.</summary>
    public static AudioClip Sound(string name, float seconds = 0.5f)
    {
        return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
    }

    public static AudioClip[] Sounds(string name, int count)
    {
        AudioClip[] clips = new AudioClip[count];
        for (int i = 0; i < count; i++) clips[i] = Sound(name + i);
        return clips;
    }

    /// <summary>A blank effect prefab that ends after its life time.</summary>
    public static ParticleSystemCleaner Effect(string name, float life = 1f)
    {
        ParticleSystemCleaner effect = Prefab(Add<ParticleSystemCleaner>(name));
        effect.maxLifeTime = life;
        return effect;
    }

    /// <summary>Hearts "life1".."lifeN" in a row.</summary>
    public static LifeHUD Lives(int count = 3, float x = -7, float y = 4.5f)
    {
        LifeHUD hud = Add<LifeHUD>("lives", x, y);
        List<GameObject> hearts = new List<GameObject>();
        for (int i = 1; i <= count; i++) hearts.Add(Obj("life" + i, x + i * 0.6f, y, hud.transform));
        hud.hearts = hearts.ToArray();
        return hud;
    }

    /// <summary>The main camera, with EDUCam, looking at the origin.</summary>
    public static Camera Camera(float x = 0, float y = 0)
    {
        GameObject go = Obj("Main Camera", x, y);
        go.transform.position = new Vector3(x, y, -10);
        go.AddComponent<EDUCam>();
        return go.AddComponent<Camera>();
    }
}
