using UnityEngine;
using EduUtils.Visual;

namespace EduUtils.Events
{
    /// <summary>
    /// What happened to the mouse; the other spellings are aliases the games use.
    /// </summary>
    public enum MouseEventType
    {
        MouseDown,
        MouseClicked,
        MOUSE_DOWN = MouseDown,
        DOWN = MouseDown,
        MOUSE_CLICKED = MouseClicked,
        CLICK = MouseClicked
    }

    /// <summary>
    /// Raises MouseEvent with its target: MouseDown on press, MouseClicked on release over the collider.
    /// </summary>
    public abstract class GenericMouseEvent<T> : MonoBehaviour
    {
        public delegate void MouseDelegate(T target, MouseEventType type);
        public event MouseDelegate MouseEvent;

        protected abstract T getTarget();

        void OnMouseDown()
        {
            raise(MouseEventType.MouseDown);
        }

        void OnMouseUpAsButton()
        {
            raise(MouseEventType.MouseClicked);
        }

        void raise(MouseEventType type)
        {
            if (MouseEvent != null)
            {
                MouseEvent(getTarget(), type);
            }
        }
    }

    public class MouseEventSystem : GenericMouseEvent<GameObject>
    {
        protected override GameObject getTarget()
        {
            return gameObject;
        }
    }

    public class SequenceMouseEvent : GenericMouseEvent<ObjectSequence>
    {
        protected override ObjectSequence getTarget()
        {
            return GetComponent<ObjectSequence>();
        }
    }

    public class ColliderEventSystem : MonoBehaviour
    {
        public delegate void TriggerDelegate(ColliderEventSystem eventTarget, Collider2D other);
        public event TriggerDelegate TriggerEntered;

        void OnTriggerEnter2D(Collider2D other)
        {
            if (TriggerEntered != null)
            {
                TriggerEntered(this, other);
            }
        }
    }

    public static class GameObjectExtensions
    {
        /// <summary>
        /// The object's component of type T, added if it has none.
        /// </summary>
        public static T GetOrAddComponent<T>(this GameObject go) where T : Component
        {
            T c = go.GetComponent<T>();
            return c != null ? c : go.AddComponent<T>();
        }
    }
}
