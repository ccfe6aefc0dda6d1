// Stand-in for the Unity engine's object model (Object, GameObject, components, transforms, messages); not Unity itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ExecuteInEditMode : Attribute { }

    public class Object
    {
        public string name;

        public static T Instantiate<T>(T original, Transform parent = null) where T : Object
        {
            var source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var copies = new Dictionary<Object, Object>();
            var copy = CopyTree(source, copies);
            foreach (var clone in copies.Values)
            {
                PointInside(clone, copies);
            }
            copy.name = source.name + "(Clone)";
            copy._activeSelf = false;
            copy.transform._parent = null;
            copy.transform.SetParent(parent);
            copy.SetActive(source.activeSelf);
            return (T)copies[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> copies)
        {
            var copy = (GameObject)source.MemberwiseClone();
            copies[source] = copy;
            Host.objects.Add(copy);
            // Copies each component with MemberwiseClone, so every field is carried over, private
            // and unserialized ones too, and a list or array that is not a Transform list stays
            // shared with the original; Unity's Instantiate copies only serialized data.
            copy.components = source.components.Select(c => (Component)(copies[c] = (Component)c.MemberwiseClone())).ToList();
            foreach (var child in source.transform.children)
            {
                CopyTree(child.gameObject, copies);
            }
            return copy;
        }

        // References inside the copied tree point at the copies; UnityEvents start empty.
        static void PointInside(Object clone, Dictionary<Object, Object> copies)
        {
            for (var type = clone.GetType(); type != typeof(Object); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(clone);
                    if (value is Object reference && copies.TryGetValue(reference, out var inside))
                        field.SetValue(clone, inside);
                    else if (value is UnityEvent)
                        field.SetValue(clone, new UnityEvent());
                    else if (value is List<Transform> children)
                        field.SetValue(clone, children.Select(c => (Transform)copies[c]).ToList());
                }
            }
            if (clone is MonoBehaviour behaviour)
            {
                behaviour.awoken = behaviour.started = false;
            }
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool _activeSelf = true;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Host.objects.Add(this);
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (var type in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool activeInHierarchy { get { return _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        /// <summary>
        /// Deactivating sends nothing here, where Unity calls OnDisable on the scripts that leave
        /// the active tree.
        /// </summary>
        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            _activeSelf = value;
            if (!wasActive && activeInHierarchy)
            {
                SendActivation();
            }
        }

        // Awake on first activation, then OnEnable, down the newly active tree.
        internal void SendActivation()
        {
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Activate();
            }
            foreach (var child in transform.children.ToList())
            {
                if (child.gameObject.activeSelf)
                    child.gameObject.SendActivation();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(required.type) == null)
                    AddComponent(required.type);
            }
            var component = Attach((Component)Activator.CreateInstance(type));
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                behaviour.Activate();
            }
            return component;
        }

        Component Attach(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        /// <summary>
        /// Searches inactive children too, unlike Unity's default, which skips inactive objects.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            var found = GetComponent<T>();
            foreach (var child in transform.children)
            {
                if (found == null)
                    found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        /// <summary>
        /// Matches the whole name only, where Unity's Find also takes a hierarchy path with slashes
        /// between names.
        /// </summary>
        public static GameObject Find(string name)
        {
            return Host.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled { get { return enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Send("Awake");
            }
            if (enabled)
                Send("OnEnable");
        }

        // Calls a message (Awake, OnEnable, Start, Update) if the script declares it; an exception is
        // printed and the frame goes on, as in Unity.
        internal void Send(string message)
        {
            for (var type = GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
            {
                // A Start declared as IEnumerator is called here but its routine is dropped, where
                // Unity runs it as a coroutine.
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (method != null)
                {
                    try
                    {
                        method.Invoke(this, null);
                    }
                    catch (TargetInvocationException e)
                    {
                        Host.LogException(e.InnerException);
                    }
                    return;
                }
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + gameObject.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine(this, routine);
            Host.coroutines.Add(coroutine);
            coroutine.MoveNext();
            return coroutine;
        }
    }

    public class Transform : Component, IEnumerable
    {
        internal Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return _parent; } }

        public Vector3 position
        {
            // Adds the parents' positions only; Unity also applies the parents' scale and
            // rotation.
            get { return _parent == null ? localPosition : _parent.position + localPosition; }
            set { localPosition = _parent == null ? value : value - _parent.position; }
        }

        /// <summary>
        /// Keeps localPosition, so the world position moves with the new parent, where Unity's
        /// SetParent keeps the world position by default; leaving the active tree sends nothing.
        /// </summary>
        public void SetParent(Transform newParent)
        {
            bool wasActive = gameObject.activeInHierarchy;
            if (_parent != null)
                _parent.children.Remove(this);
            _parent = newParent;
            if (newParent != null)
                newParent.children.Add(this);
            if (!wasActive && gameObject.activeInHierarchy)
                gameObject.SendActivation();
        }

        public void SetSiblingIndex(int index)
        {
            // A root transform has no parent here, so this throws, where Unity reorders the
            // scene's roots.
            _parent.children.Remove(this);
            _parent.children.Insert(Math.Min(index, _parent.children.Count), this);
        }

        public IEnumerator GetEnumerator()
        {
            return children.GetEnumerator();
        }
    }

    // Layout space of the stand-in: anchoredPosition.x of a laid-out child is its centre's distance
    // from its parent's left edge; a scroll content's is its centre's offset from the viewport's centre.
    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
        public Vector2 sizeDelta;

        public Rect rect { get { return new Rect { width = sizeDelta.x }; } }
    }

    public struct Rect
    {
        public float width;
    }
}
