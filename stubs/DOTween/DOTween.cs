// Stand-in for the DOTween tween library (DG.Tweening): a small working replacement with only the
// calls the scripts make. Tweens are stepped once per frame by the engine stand-in's player loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>OutQuad is only the default, as in the library.</summary>
    public enum Ease { Linear, InQuad, OutQuad, InOutQuad }

    public enum RotateMode { Fast, FastBeyond360, LocalAxisAdd }

    public enum LoopType { Restart, Yoyo }

    /// <summary>One running tween: reads its start value once its delay is over, then moves its
    /// target along the eased progress each frame.</summary>
    public abstract class Tween
    {
        internal Transform target;
        internal object id;
        internal float duration, delay, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1, done;
        internal LoopType loopType;
        internal TweenCallback onComplete;
        internal bool paused, started, dead;
        internal System.Action begin;
        internal System.Action<float> apply;

        internal void Step(float dt) {
            elapsed += dt;
            if (elapsed < delay) return;
            Start();
            float t = elapsed - delay - done * duration;
            while (duration > 0 && t >= duration && (loops < 0 || done + 1 < loops)) { t -= duration; done++; }
            bool end = t >= duration;
            Set(end ? 1 : t / duration);
            if (end) Finish();
        }

        void Start() {
            if (started) return;
            started = true;
            begin();
        }

        void Set(float p) {
            if (loopType == LoopType.Yoyo && done % 2 == 1) p = 1 - p;
            switch (ease) {
                case Ease.InQuad: p = p * p; break;
                case Ease.OutQuad: p = p * (2 - p); break;
                case Ease.InOutQuad: p = p < 0.5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p); break;
            }
            apply(p);
        }

        void Finish() {
            dead = true;
            if (onComplete == null) return;
            try { onComplete(); }
            catch (System.Exception e) { Debug.LogError(e.ToString()); }
        }
    }

    public sealed class Tweener : Tween
    {
        internal Tweener() { }
    }

    /// <summary>The tween manager: every live tween, stepped by the player loop's tween phase.</summary>
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween() { PlayerLoop.tweenUpdate += Update; }

        internal static Tweener To(Transform target, float duration, System.Action begin, System.Action<float> apply) {
            Tweener t = new Tweener { target = target, duration = duration, begin = begin, apply = apply };
            tweens.Add(t);
            return t;
        }

        /// <summary>One frame: tweens made during it wait for the next one.</summary>
        static void Update(float dt) {
            foreach (Tween t in tweens.ToArray()) {
                if (t.dead || t.paused) continue;
                if (t.target == null) t.dead = true;
                else t.Step(dt);
            }
            tweens.RemoveAll(t => t.dead || t.target == null);
        }

        /// <summary>Live tweens whose target or id is o (all of them for null).</summary>
        internal static List<Tween> Find(object o) {
            return tweens.FindAll(t => !t.dead && (o == null || ReferenceEquals(t.target, o) || Equals(t.id, o)));
        }

        internal static int Kill(List<Tween> found) {
            foreach (Tween t in found) t.dead = true;
            return found.Count;
        }

        internal static int SetPaused(List<Tween> found, bool paused) {
            foreach (Tween t in found) t.paused = paused;
            return found.Count;
        }

        public static int Kill(object targetOrId) { return targetOrId == null ? 0 : Kill(Find(targetOrId)); }
        /// <summary>complete is ignored: no caller passes true.</summary>
        public static int KillAll(bool complete = false) { return Kill(Find(null)); }
        public static int Pause(object targetOrId) { return targetOrId == null ? 0 : SetPaused(Find(targetOrId), true); }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 to, float duration, bool snapping = false) {
            Vector3 from = default(Vector3);
            return DOTween.To(t, duration, () => from = t.position, e => t.position = from + (to - from) * e);
        }

        public static Tweener DOMoveX(this Transform t, float to, float duration, bool snapping = false) {
            return moveAxis(t, true, to, duration, snapping);
        }

        public static Tweener DOMoveY(this Transform t, float to, float duration, bool snapping = false) {
            return moveAxis(t, false, to, duration, snapping);
        }

        /// <summary>Moves along x or y alone, so an x and a y tween can run on one transform together.</summary>
        static Tweener moveAxis(Transform t, bool x, float to, float duration, bool snapping) {
            float from = 0;
            return DOTween.To(t, duration, () => from = x ? t.position.x : t.position.y, e => {
                Vector3 p = t.position;
                float v = from + (to - from) * e;
                if (x) p.x = v; else p.y = v;
                t.position = p;
            });
        }

        public static Tweener DOLocalMove(this Transform t, Vector3 to, float duration, bool snapping = false) {
            Vector3 from = default(Vector3);
            return DOTween.To(t, duration, () => from = t.localPosition, e => t.localPosition = from + (to - from) * e);
        }

        /// <summary>Fast: the shortest way to the angles; FastBeyond360: from the current angles to
        /// the given ones, past 360; LocalAxisAdd: turns by the given angles about the own axes.</summary>
        public static Tweener DORotate(this Transform t, Vector3 to, float duration, RotateMode mode = RotateMode.Fast) {
            Quaternion start = Quaternion.identity;
            Vector3 from = default(Vector3), by = default(Vector3);
            return DOTween.To(t, duration, () => {
                start = t.rotation;
                from = t.eulerAngles;
                if (mode == RotateMode.LocalAxisAdd) by = to;
                else if (mode == RotateMode.FastBeyond360) by = to - from;
                else by = new Vector3(Shortest(to.x - from.x), Shortest(to.y - from.y), Shortest(to.z - from.z));
            }, e => t.rotation = mode == RotateMode.LocalAxisAdd ? start * Quaternion.Euler(by * e) : Quaternion.Euler(from + by * e));
        }

        /// <summary>Shakes the local position in the x/y plane, vibrato times a second, each swing
        /// turned from the last by 180 +- randomness degrees (weaker over time with fadeOut), and
        /// ends where it began.</summary>
        public static Tweener DOShakePosition(this Transform t, float duration, float strength = 1, int vibrato = 10,
                                              float randomness = 90, bool snapping = false, bool fadeOut = true) {
            Vector3 from = default(Vector3);
            int n = System.Math.Max(2, (int)(vibrato * duration));
            Vector3[] points = new Vector3[n + 1];
            return DOTween.To(t, duration, () => {
                from = t.localPosition;
                float angle = UnityEngine.Random.Range(0f, 360f);
                for (int i = 1; i < n; i++) {
                    float s = fadeOut ? strength * (n - i) / n : strength;
                    points[i] = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0) * s;
                    angle += 180 + UnityEngine.Random.Range(-randomness, randomness);
                }
            }, e => {
                float f = e * n;
                int i = System.Math.Min((int)f, n - 1);
                t.localPosition = from + points[i] + (points[i + 1] - points[i]) * (f - i);
            });
        }

        public static int DOKill(this Transform t) { return DOTween.Kill(DOTween.Find(t)); }
        public static int DOPause(this Transform t) { return DOTween.SetPaused(DOTween.Find(t), true); }
        public static int DOPlay(this Transform t) { return DOTween.SetPaused(DOTween.Find(t), false); }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        /// <summary>-1 loops for ever; Yoyo runs every other loop backwards.</summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween {
            t.loops = loops == 0 ? 1 : loops;
            t.loopType = loopType;
            return t;
        }

        static float Shortest(float d) { return ((d % 360) + 540) % 360 - 180; }
    }
}
