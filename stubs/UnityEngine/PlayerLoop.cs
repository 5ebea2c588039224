// Stand-in for the Unity engine's player loop and static services (Time, Input, Debug, Application,
// scenes, attributes, events). The host (example/, tests/) drives it: it loads scenes through their
// builders, marks prefabs, feeds the mouse and keys at world points and steps frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static List<GameObject> all = new List<GameObject>();
        internal static List<Object> pendingDestroy = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        internal static List<Invocation> invokes = new List<Invocation>();
        static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        static int building;
        static long frames;

        internal class Invocation { public MonoBehaviour owner; public string method; public float at, rate; }

        /// <summary>Seconds of one frame; physics takes one fixed step each frame.</summary>
        public const float frameTime = 0.02f;
        public static readonly Vector2 gravity = new Vector2(0, -9.81f);
        /// <summary>Where the log goes; the host prints it.</summary>
        public static Action<string> log = Console.WriteLine;
        /// <summary>The scenes the host can build, by name.</summary>
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        /// <summary>The tween library's step, once a frame.</summary>
        public static event Action<float> tweenUpdate;

        internal static string activeScene = "", pendingScene;

        /// <summary>Live scene objects (prefabs left out), in creation order.</summary>
        public static IEnumerable<GameObject> objects {
            get { foreach (GameObject go in all.ToArray()) if (!go.destroyed && !go.isAsset) yield return go; }
        }

        /// <summary>Makes an object a prefab: it never runs, it is only copied.</summary>
        public static void MarkPrefab(GameObject go) { go.isPrefab = true; }

        internal static void logException(Exception e) {
            if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            log("Exception: " + e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        /// <summary>The program starts: the clock goes back to 0.</summary>
        public static void Boot(string scene) {
            frames = 0;
            Time.time = 0;
            LoadScene(scene);
        }

        // ---------- scenes ----------
        public static void LoadScene(string name) {
            Action builder;
            if (!scenes.TryGetValue(name, out builder)) {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not in the host's scene list");
                return;
            }
            foreach (GameObject go in all.ToArray()) destroyNow(go);
            hovered = pressed = null;
            all.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); touching.Clear(); pendingDestroy.Clear();
            activeScene = name;
            building++;
            try { builder(); } finally { building--; }
            foreach (GameObject go in all.ToArray()) if (go.transform.parent is null) Awaken(go);
            Debug.Log("Scene loaded: " + name);
            SceneManager.raiseLoaded(new Scene { name = name });
        }

        // ---------- object life ----------
        /// <summary>Awake for every component of an active scene object not awoken yet, then Start is due.</summary>
        internal static void Awaken(GameObject go) {
            if (building > 0 || go.destroyed || go.isAsset || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray()) {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.awoken) continue;
                mb.awoken = true;
                fillNullLists(mb);
                behaviours.Add(mb);
                // Awake is the only message sent; the OnEnable that Unity sends next to each
                // enabled script never comes.
                send(mb, "Awake");
            }
            foreach (Transform child in go.transform.children.ToArray()) Awaken(child.gameObject);
        }

        static void fillNullLists(object o) {
            foreach (FieldInfo f in serializedFields(o.GetType()))
                if (f.GetValue(o) == null && (f.FieldType.IsArray || isList(f.FieldType)))
                    f.SetValue(o, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
        }
        static bool isList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        /// <summary>
        /// Destroyed scripts get no OnDisable or OnDestroy message, which Unity sends to scripts
        /// that had been awoken.
        /// </summary>
        static void destroyNow(Object o) {
            if (o.destroyed) return;
            GameObject go = o as GameObject;
            if (go != null) {
                foreach (Transform child in go.transform.children.ToArray()) destroyNow(child.gameObject);
                if (!(go.transform.parentTransform is null)) go.transform.parentTransform.children.Remove(go.transform);
                foreach (Component c in go.components) c.destroyed = true;
                go.destroyed = true;
                all.Remove(go);
            } else {
                Component c = (Component)o;
                // Destroying a Transform is silently skipped; Unity logs an error for it.
                if (c is Transform) return;
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        // ---------- Instantiate ----------
        internal static Object Clone(Object original, Vector3? position = null, Quaternion? rotation = null) {
            // An Object that is neither a GameObject nor a Component fails this cast and throws,
            // whereas Unity's Instantiate also copies other assets.
            GameObject src = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            building++;
            GameObject copy;
            try {
                copy = cloneTree(src, map);
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                    if (pair.Key is Component) copyFields(pair.Key, pair.Value, map);
                copy.transform.parentTransform = null;
                copy.name = src.name + "(Clone)";
                if (position.HasValue) { copy.transform.localPosition = position.Value; copy.transform.localRotation = rotation.Value; }
                else { copy.transform.localPosition = src.transform.position; copy.transform.localRotation = src.transform.rotation; }
            } finally { building--; }
            Awaken(copy);
            return (Object)map[original];
        }

        static GameObject cloneTree(GameObject src, Dictionary<object, object> map) {
            GameObject copy = new GameObject(src.name);
            copy.SetActive(src.activeSelf);
            map[src] = copy;
            map[src.transform] = copy.transform;
            foreach (Component c in src.components) {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.owner = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in src.transform.children) cloneTree(child.gameObject, map);
            return copy;
        }

        /// <summary>Public fields (what the inspector serializes), or every field of the engine's own types.</summary>
        static IEnumerable<FieldInfo> serializedFields(Type t) {
            for (; t != null && t != typeof(Object); t = t.BaseType) {
                bool engine = t.Namespace == "UnityEngine";
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    // Private fields of scripts are never copied, with no check for
                    // SerializeField, which in Unity makes them copied; public readonly fields are
                    // copied, though Unity's serializer skips them.
                    if (engine || f.IsPublic) yield return f;
                }
            }
        }

        static void copyFields(object src, object dst, Dictionary<object, object> map) {
            foreach (FieldInfo f in serializedFields(src.GetType())) {
                if (f.Name == "owner") continue;
                object v;
                if (remap(f.GetValue(src), f.FieldType, map, out v)) f.SetValue(dst, v);
            }
        }

        static bool remap(object v, Type type, Dictionary<object, object> map, out object result) {
            result = v;
            // A null reference to a Serializable class stays null in the copy; Unity's serializer
            // puts a new default instance there.
            if (v == null || v is string || type.IsPrimitive || type.IsEnum || type.IsValueType) return true;
            if (v is Object) { object m; if (map.TryGetValue(v, out m)) result = m; return true; }
            if (v is Array) {
                Array a = (Array)v, r = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) { object e; remap(a.GetValue(i), type.GetElementType(), map, out e); r.SetValue(e, i); }
                result = r; return true;
            }
            if (isList(type)) {
                IList l = (IList)v, r = (IList)Activator.CreateInstance(type);
                Type et = type.GetGenericArguments()[0];
                foreach (object item in l) { object e; remap(item, et, map, out e); r.Add(e); }
                result = r; return true;
            }
            Type vt = v.GetType();
            if (vt.IsDefined(typeof(SerializableAttribute), false) && !(vt.Namespace ?? "").StartsWith("System")) {
                object r = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(vt);
                copyFields(v, r, map);
                result = r; return true;
            }
            return false;
        }

        // ---------- messages ----------
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo findMethod(Type type, string name) {
            MethodInfo m;
            if (methods.TryGetValue((type, name), out m)) return m;
            for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length <= 1) { m = mi; break; }
            methods[(type, name)] = m;
            return m;
        }

        static void send(MonoBehaviour mb, string message, object arg = null) {
            MethodInfo m = findMethod(mb.GetType(), message);
            if (m == null) return;
            try { m.Invoke(mb, m.GetParameters().Length == 1 ? new[] { arg } : null); } catch (Exception e) { logException(e); }
        }

        static void sendToObject(GameObject go, string message, object arg = null, bool enabledOnly = true) {
            foreach (Component c in go.components.ToArray()) {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && mb.awoken && !mb.destroyed && (!enabledOnly || mb.enabled)) send(mb, message, arg);
            }
        }

        // ---------- input ----------
        static Vector3 mouseWorld;
        static bool pendingDown, pendingUp;
        static KeyCode? pendingKey;
        static GameObject hovered, pressed;

        public static void MouseMove(Vector2 world) { mouseWorld = world; }
        public static void MouseDown(Vector2 world) { mouseWorld = world; pendingDown = true; }
        public static void MouseUp(Vector2 world) { mouseWorld = world; pendingUp = true; }
        public static void KeyDown(KeyCode key) { pendingKey = key; }

        /// <summary>The topmost enabled collider at a world point: the nearest to the camera (lowest z), then the newest.</summary>
        static Collider2D ColliderAt(Vector2 world) {
            Collider2D best = null;
            foreach (GameObject go in objects)
                if (go.activeInHierarchy)
                    foreach (Component c in go.components) {
                        Collider2D col = c as Collider2D;
                        if (col != null && col.enabled && col.OverlapPoint(world) && (best == null || go.transform.position.z <= best.transform.position.z)) best = col;
                    }
            return best;
        }

        static void processInput() {
            Camera cam = Camera.main;
            Input.mousePosition = cam == null ? mouseWorld : cam.WorldToScreenPoint(mouseWorld);
            Input.buttonDown = pendingDown; Input.buttonUp = pendingUp; Input.keyDown = pendingKey;
            Collider2D hit = ColliderAt(mouseWorld);
            GameObject over = hit == null ? null : hit.gameObject;
            if (over != hovered) {
                if (hovered != null) sendToObject(hovered, "OnMouseExit");
                hovered = over;
                if (over != null) sendToObject(over, "OnMouseEnter");
            }
            if (pendingDown && over != null) { pressed = over; sendToObject(over, "OnMouseDown"); }
            // Only OnMouseUpAsButton comes on release, and only over the pressed object; Unity
            // also sends OnMouseUp after any press, plus OnMouseOver and OnMouseDrag each frame,
            // none of which are sent here.
            if (pendingUp && pressed != null) {
                GameObject p = pressed;
                pressed = null;
                if (p == over) sendToObject(p, "OnMouseUpAsButton");
            }
            pendingDown = pendingUp = false; pendingKey = null;
        }

        // ---------- physics ----------
        static void fixedStep(float dt) {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (GameObject go in objects) {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components) {
                    Rigidbody2D rb = c as Rigidbody2D;
                    if (rb != null && rb.simulated) {
                        if (!rb.isKinematic) rb.velocity += (gravity * rb.gravityScale + rb.force / rb.mass) * dt;
                        rb.force = Vector2.zero;
                        go.transform.position += (Vector3)(rb.velocity * dt);
                    }
                    if (c is Collider2D && ((Collider2D)c).enabled) colliders.Add((Collider2D)c);
                }
            }
            var now = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++) {
                    Collider2D a = colliders[i], b = colliders[j];
                    // Unity reports a trigger contact only when one of the two has a Rigidbody2D;
                    // here any two colliders with a trigger among them count, whether or not
                    // either has a body.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && overlap(a, b)) now.Add((a, b));
                }
            foreach (var pair in now)
                if (!touching.Contains(pair) && !pair.Item1.destroyed && !pair.Item2.destroyed) {
                    sendToObject(pair.Item1.gameObject, "OnTriggerEnter2D", pair.Item2, false);
                    sendToObject(pair.Item2.gameObject, "OnTriggerEnter2D", pair.Item1, false);
                }
            // Pairs that part are dropped without a message: no OnTriggerExit2D or OnTriggerStay2D
            // is ever sent, as Unity would.
            touching = new HashSet<(Collider2D, Collider2D)>(now);
        }

        static bool overlap(Collider2D a, Collider2D b) {
            CircleCollider2D ca = a as CircleCollider2D, cb = b as CircleCollider2D;
            if (ca != null && cb != null) {
                Vector3 d = ca.bounds.center - cb.bounds.center; d.z = 0;
                return d.magnitude <= ca.worldRadius + cb.worldRadius;
            }
            if (ca == null && cb == null) return a.bounds.Intersects(b.bounds);
            CircleCollider2D circle = ca ?? cb;
            Bounds box = (ca == null ? a : b).bounds;
            Vector3 p = circle.bounds.center;
            Vector3 closest = new Vector3(Math.Max(box.min.x, Math.Min(p.x, box.max.x)), Math.Max(box.min.y, Math.Min(p.y, box.max.y)), p.z);
            return (closest - p).magnitude <= circle.worldRadius;
        }

        // ---------- the frame ----------
        /// <summary>One frame: Start, physics and triggers, mouse, Update, coroutines, Invoke, tweens, destroys, scene load.</summary>
        public static void Step() {
            frames++;
            Time.deltaTime = frameTime;
            Time.time = (float)(frames * (double)frameTime);
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled) { mb.started = true; send(mb, "Start"); }
            // No FixedUpdate or LateUpdate message is sent anywhere in the frame, unlike Unity.
            fixedStep(frameTime);
            processInput();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && !mb.destroyed && !mb.destroyPending && mb.isActiveAndEnabled) send(mb, "Update");
            foreach (Coroutine c in coroutines.ToArray()) {
                if (c.done || c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) { c.done = true; continue; }
                c.step();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (Invocation inv in invokes.ToArray()) {
                if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
                if (Time.time + 1e-4f < inv.at || !invokes.Contains(inv)) continue;
                if (inv.rate >= 0) inv.at += inv.rate; else invokes.Remove(inv);
                MethodInfo m = findMethod(inv.owner.GetType(), inv.method);
                if (m == null) Debug.LogError("Trying to Invoke method: " + inv.owner.GetType().Name + "." + inv.method + " couldn't be called.");
                else send(inv.owner, inv.method);
            }
            if (tweenUpdate != null) tweenUpdate(frameTime);
            foreach (Object o in pendingDestroy.ToArray()) destroyNow(o);
            pendingDestroy.Clear();
            behaviours.RemoveAll(b => b.destroyed);
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; LoadScene(s); }
        }

        /// <summary>Steps frames for the given seconds of game time.</summary>
        public static void Run(float seconds) {
            for (int n = (int)Math.Round(seconds / frameTime); n > 0; n--) Step();
        }
    }

    public static class Time
    {
        public static float time;
        public static float deltaTime = PlayerLoop.frameTime;
        public static float fixedDeltaTime = PlayerLoop.frameTime;
    }

    /// <summary>The host only plays: there is no editor.</summary>
    public static class Application
    {
        public static bool isPlaying { get { return true; } }
    }

    public enum KeyCode { Space }

    public static class Input
    {
        public static Vector3 mousePosition;
        internal static bool buttonDown, buttonUp;
        internal static KeyCode? keyDown;
        /// <summary>The host's one mouse answers for every button.</summary>
        public static bool GetMouseButtonDown(int button) { return buttonDown; }
        public static bool GetMouseButtonUp(int button) { return buttonUp; }
        public static bool GetKeyDown(KeyCode key) { return keyDown == key; }
    }

    public static class Debug
    {
        public static void Log(object message) { PlayerLoop.log(message == null ? "Null" : message.ToString()); }
        public static void LogError(object message) { PlayerLoop.log("Error: " + message); }
    }

    [AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

namespace UnityEngine.SceneManagement
{
    public struct Scene { public string name; }
    public enum LoadSceneMode { Single }

    /// <summary>A load happens at the end of the frame: the scene's objects go and the host's builder runs.</summary>
    public static class SceneManager
    {
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static void LoadScene(string sceneName) { PlayerLoop.pendingScene = sceneName; }
        public static Scene GetActiveScene() { return new Scene { name = PlayerLoop.activeScene }; }
        internal static void raiseLoaded(Scene s) { if (sceneLoaded != null) sceneLoaded(s, LoadSceneMode.Single); }
    }
}

namespace UnityEngine.UI { }
namespace UnityEngine.SocialPlatforms { }
