// Stand-in for the Unity engine's built-in components (Camera, renderers, Animator, audio, 2D
// colliders and rigid bodies): they hold the state the scripts set and read; there is no drawing
// and no sound. The player loop in PlayerLoop.cs moves bodies and sends trigger messages.
using System;

namespace UnityEngine
{
    /// <summary>Orthographic camera over a 1600x900 pixel screen.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth = 1600, pixelHeight = 900;

        public static Camera main {
            get {
                foreach (GameObject go in PlayerLoop.all)
                    if (!go.destroyed && !go.isAsset && go.activeInHierarchy) {
                        Camera c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }
        float unitsPerPixel { get { return 2 * orthographicSize / pixelHeight; } }
        public Vector3 ScreenToWorldPoint(Vector3 p) {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - pixelWidth / 2f) * unitsPerPixel, c.y + (p.y - pixelHeight / 2f) * unitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p) {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / unitsPerPixel + pixelWidth / 2f, (p.y - c.y) / unitsPerPixel + pixelHeight / 2f, p.z - c.z);
        }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
    }

    /// <summary>Records the state last played; there are no clips.</summary>
    public class Animator : Behaviour
    {
        public string state = "";
        public void Play(string stateName, int layer = -1) { state = stateName; }
    }

    public class AudioClip : Object
    {
        public float length;
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays nothing; counts as playing for the clip's length.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        float endTime = -1;
        public bool isPlaying { get { return Time.time < endTime; } }
        public void Play() { endTime = Time.time + (clip == null ? 0 : clip.length); }
        public void Stop() { endTime = -1; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        protected Vector3 center { get { return transform.position; } }
        public virtual Bounds bounds { get { return new Bounds(center, Vector3.zero); } }
        internal virtual bool OverlapPoint(Vector3 p) { return bounds.Contains(p); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        public override Bounds bounds {
            get { Vector3 s = transform.lossyScale; return new Bounds(center, new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), 0)); }
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal float worldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        public override Bounds bounds { get { float d = 2 * worldRadius; return new Bounds(center, new Vector3(d, d, 0)); } }
        internal override bool OverlapPoint(Vector3 p) { Vector3 d = p - center; d.z = 0; return d.magnitude <= worldRadius; }
    }

    /// <summary>Dynamic bodies fall under gravity and move by their velocity; no collisions are solved.</summary>
    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public bool simulated = true;
        public Vector2 velocity;
        public float mass = 1;
        public float gravityScale = 1;
        internal Vector2 force;
        public void AddForce(Vector2 f) { force += f; }
    }
}
