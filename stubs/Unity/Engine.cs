// Stand-in for the Unity engine's object model: objects, components, behaviours and their messages,
// coroutines, Instantiate and the frame step that the host calls in place of the engine's player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static readonly Type[] EngineTypes = { typeof(Transform), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

        public string name { get; set; }

        /// <summary>
        /// Copies the whole hierarchy of original; fields of the copies that referred inside it point at the copies.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Transform parent = null)
        {
            var map = new Dictionary<Object, Object>();
            var copy = Copy(original, map);
            foreach (var component in map.Values.OfType<Component>())
            {
                Remap(component, map);
            }
            copy.transform.SetParent(parent);
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<Object, Object> map)
        {
            // The copy keeps the original's name, unlike Unity, which appends (Clone) to it.
            var copy = new GameObject(original.name) { _active = original._active };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            foreach (var component in original._components.Where(c => !(c is Transform)))
            {
                // MemberwiseClone copies every field, private ones too, and the copy shares lists
                // with the original, unlike Unity, which copies only serialized fields into new
                // lists.
                var clone = component.Clone();
                copy.Attach(clone);
                map[component] = clone;
            }
            foreach (var child in original.transform._children)
            {
                var childCopy = Copy(child.gameObject, map).transform;
                childCopy._parent = copy.transform;
                copy.transform._children.Add(childCopy);
            }
            return copy;
        }

        static void Remap(Component component, Dictionary<Object, Object> map)
        {
            for (var type = component.GetType(); !EngineTypes.Contains(type); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(component);
                    if (value is Delegate)
                    {
                        field.SetValue(component, null);
                    }
                    else if (value is Object reference && map.TryGetValue(reference, out var copy))
                    {
                        field.SetValue(component, copy);
                    }
                    else if (value is Object[] array)
                    {
                        var copies = (Object[])array.Clone();
                        for (var i = 0; i < copies.Length; i++)
                        {
                            if (copies[i] != null && map.TryGetValue(copies[i], out var item)) copies[i] = item;
                        }
                        field.SetValue(component, copies);
                    }
                }
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new();
        internal bool _active = true;

        public Transform transform { get; }
        public bool activeSelf { get => _active; }
        public bool activeInHierarchy { get => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform();
            Attach(transform);
        }

        public void SetActive(bool value)
        {
            _active = value;
            Refresh();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            Attach(component);
            component.Refresh();
            return component;
        }

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        internal void Attach(Component component)
        {
            component._gameObject = this;
            _components.Add(component);
            if (component is MonoBehaviour behaviour) Engine.Behaviours.Add(behaviour);
        }

        internal void Refresh()
        {
            foreach (var component in _components.ToArray()) component.Refresh();
            foreach (var child in transform._children.ToArray()) child.gameObject.Refresh();
        }
    }

    public class Component : Object
    {
        internal GameObject _gameObject;

        public GameObject gameObject { get => _gameObject; }
        public Transform transform { get => _gameObject.transform; }

        public T GetComponent<T>()
        {
            return _gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            Collect(transform, includeInactive, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform transform, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !transform.gameObject.activeInHierarchy) return;
            found.AddRange(transform.gameObject._components.OfType<T>());
            foreach (var child in transform._children) Collect(child, includeInactive, found);
        }

        internal virtual void Refresh() { }

        internal virtual Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;
        public bool enabled { get => _enabled; set { _enabled = value; Refresh(); } }
    }

    public class Coroutine
    {
        internal MonoBehaviour Owner;
        internal IEnumerator Routine;
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> Messages = new();
        bool _awoken, _on;
        internal bool _started;

        internal bool IsActiveAndEnabled { get => enabled && gameObject.activeInHierarchy; }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // The routine runs to its first yield even on an inactive object, unlike Unity, which
            // refuses to start a coroutine there.
            var coroutine = new Coroutine { Owner = this, Routine = routine };
            Engine.Coroutines.Add(coroutine);
            if (!routine.MoveNext()) Engine.Coroutines.Remove(coroutine);
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.Coroutines.RemoveAll(c => c.Routine == routine);
        }

        /// <summary>
        /// Awake when the object first is active, then OnEnable and OnDisable as it starts and stops being active.
        /// </summary>
        internal override void Refresh()
        {
            if (gameObject.activeInHierarchy && !_awoken)
            {
                _awoken = true;
                Send("Awake");
            }
            if (IsActiveAndEnabled != _on)
            {
                _on = !_on;
                Send(_on ? "OnEnable" : "OnDisable");
            }
        }

        internal override Component Clone()
        {
            var clone = (MonoBehaviour)base.Clone();
            clone._awoken = clone._on = clone._started = false;
            return clone;
        }

        internal void Send(string message)
        {
            var key = (GetType(), message);
            if (!Messages.TryGetValue(key, out var method))
            {
                for (var type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                }
                Messages[key] = method;
            }
            // An exception from the message reaches the caller, unlike Unity, which logs it and
            // goes on.
            method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Transform parent { get => _parent; }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public void SetParent(Transform parent)
        {
            _parent?._children.Remove(this);
            // Local position and rotation are kept, so the world pose moves, unlike Unity's
            // SetParent, which keeps the world pose by default.
            _parent = parent;
            parent?._children.Add(this);
            gameObject.Refresh();
        }
    }

    /// <summary>
    /// Stand-in only: the host calls Step once a frame in place of the engine's player loop.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<MonoBehaviour> Behaviours = new();
        internal static readonly List<Coroutine> Coroutines = new();

        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            // A coroutine started in this frame resumes in the next one.
            var coroutines = Coroutines.ToArray();
            foreach (var behaviour in Behaviours.ToArray())
            {
                if (behaviour.IsActiveAndEnabled && !behaviour._started)
                {
                    behaviour._started = true;
                    behaviour.Send("Start");
                }
                // Only Start and Update are sent, unlike Unity, which also sends LateUpdate and
                // FixedUpdate.
                if (behaviour.IsActiveAndEnabled) behaviour.Send("Update");
            }
            LeanTween.Update(deltaTime);
            foreach (var coroutine in coroutines)
            {
                if (!Coroutines.Contains(coroutine)) continue;
                // Whatever was yielded, the routine resumes on the next step, unlike Unity, where
                // WaitForSeconds or a nested coroutine waits longer.
                if (!coroutine.Owner.gameObject.activeInHierarchy || !coroutine.Routine.MoveNext()) Coroutines.Remove(coroutine);
            }
        }

        /// <summary>
        /// Drops every live object, coroutine and delayed call, as when a new scene is loaded alone.
        /// </summary>
        public static void Clear()
        {
            // Objects go without OnDisable or OnDestroy, unlike a Unity scene unload, which sends
            // both.
            Behaviours.Clear();
            Coroutines.Clear();
            LeanTween.cancelAll();
        }
    }
}
