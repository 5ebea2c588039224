// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): hierarchy, components, Instantiate with references remapped inside
// the copy, Destroy at the frame's end, coroutines and Invoke. Not Unity; just enough to run the scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal bool destroyPending;
        string objectName = "";
        public virtual string name { get { return objectName; } set { objectName = value; } }

        public static bool operator ==(Object a, Object b) {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o) || (o is null && destroyed); }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Gives the bare name, where Unity's version appends the type name in parentheses.
        /// </summary>
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return (T)PlayerLoop.Clone(original); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
            return (T)PlayerLoop.Clone(original, position, rotation);
        }

        /// <summary>Marks the object; it goes away at the end of the frame.</summary>
        public static void Destroy(Object obj) {
            if (obj is null || obj.destroyed || obj.destroyPending) return;
            obj.destroyPending = true;
            PlayerLoop.pendingDestroy.Add(obj);
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] internal bool isPrefab;
        bool active = true;

        public GameObject(string name = "New Game Object") {
            this.name = name;
            components.Add(new Transform { owner = this });
            PlayerLoop.all.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy {
            get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }
        /// <summary>True for a prefab (an asset the host marked) and everything under it: never runs.</summary>
        internal bool isAsset {
            get { return isPrefab || (!(transform.parent is null) && transform.parent.gameObject.isAsset); }
        }

        /// <summary>
        /// No OnEnable or OnDisable message is sent when the state flips, as Unity would; turning
        /// on only runs Awake for scripts not yet awoken.
        /// </summary>
        public void SetActive(bool value) {
            if (active == value) return;
            active = value;
            if (value) PlayerLoop.Awaken(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type) {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            PlayerLoop.Awaken(this);
            return c;
        }
        public T GetComponent<T>() where T : class {
            foreach (Component c in components) if (!c.destroyed && c is T) return c as T;
            return null;
        }
        public T[] GetComponentsInChildren<T>() where T : class {
            List<T> found = new List<T>();
            collect(found);
            return found.ToArray();
        }
        void collect<T>(List<T> found) where T : class {
            if (!activeInHierarchy) return;
            foreach (Component c in components) if (!c.destroyed && c is T) found.Add(c as T);
            foreach (Transform child in transform.children) child.gameObject.collect(found);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        public GameObject gameObject { get { return owner; } }
        /// <summary>Throws once the component is destroyed, as the engine does.</summary>
        public Transform transform {
            get {
                // Unity throws MissingReferenceException here; this stub throws
                // InvalidOperationException, so a catch aimed at the former won't match.
                if (destroyed) throw new InvalidOperationException("The " + GetType().Name + " of '" + owner.name + "' has been destroyed but you are still trying to access it.");
                return owner.transform;
            }
        }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public T GetComponent<T>() where T : class { return owner.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() where T : class { return owner.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: changing it sends no OnEnable or OnDisable, unlike Unity's property.
        /// </summary>
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        /// <summary>
        /// Starts even on an inactive object, where Unity logs an error and starts nothing; the
        /// next Step ends it if the object is still inactive.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine) {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            c.step();
            if (!c.done) PlayerLoop.coroutines.Add(c);
            return c;
        }
        public void StopAllCoroutines() {
            foreach (Coroutine c in PlayerLoop.coroutines) if (c.owner == this) c.done = true;
        }

        /// <summary>Calls the named method, private ones too, after the delay.</summary>
        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) {
            PlayerLoop.invokes.Add(new PlayerLoop.Invocation {
                owner = this, method = methodName, at = Time.time + time, rate = repeatRate });
        }
        public void CancelInvoke() { PlayerLoop.invokes.RemoveAll(i => i.owner == this); }
    }

    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>A running routine: it waits on seconds, or a frame for anything else it yields.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal float waitUntil;
        internal bool done;

        internal void step() {
            if (Time.time + 1e-4f < waitUntil) return;
            bool more;
            try { more = routine.MoveNext(); } catch (Exception e) { PlayerLoop.logException(e); done = true; return; }
            if (!more) { done = true; return; }
            // A yielded Coroutine or null waits one frame only; Unity waits for a yielded
            // Coroutine to finish.
            WaitForSeconds wait = routine.Current as WaitForSeconds;
            if (wait != null) waitUntil = Time.time + wait.seconds;
        }
    }

    public sealed class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        /// <summary>Setting it keeps the world position and rotation.</summary>
        public Transform parent {
            get { return parentTransform; }
            set {
                Vector3 pos = position; Quaternion rot = rotation;
                if (!(parentTransform is null)) parentTransform.children.Remove(this);
                parentTransform = value;
                if (!(value is null)) value.children.Add(this);
                position = pos; rotation = rot;
                if (!(value is null) && gameObject.activeInHierarchy) PlayerLoop.Awaken(gameObject);
            }
        }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        /// <summary>A direct child by name.</summary>
        public Transform Find(string name) {
            foreach (Transform c in children) if (c.name == name) return c;
            return null;
        }

        public Vector3 lossyScale {
            get { return parentTransform is null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
        }
        public Vector3 position {
            get { return parentTransform is null ? localPosition : parentTransform.TransformPoint(localPosition); }
            set { localPosition = parentTransform is null ? value : parentTransform.InverseTransformPoint(value); }
        }
        public Quaternion rotation {
            get { return parentTransform is null ? localRotation : parentTransform.rotation * localRotation; }
            set { localRotation = parentTransform is null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
        }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 InverseTransformPoint(Vector3 p) {
            Vector3 s = lossyScale, local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }
        public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }

        public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }
    }
}
