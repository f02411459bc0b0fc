// Stand-in for the game engine (UnityEngine): GameObject, Component, Transform and RectTransform
// (hierarchy, active state, components, Find by name and tag).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool selfActive = true, isPrefab, keepOnLoad;
        readonly Transform ownTransform;

        /// <summary>
        /// Any string is accepted as a tag here, while Unity throws for a tag that is not defined.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            // Every object gets a RectTransform, even a plain one that Unity would give a
            // Transform, so sizeDelta is always there.
            ownTransform = new RectTransform { go = this };
            this.components.Add(ownTransform);
            EngineHost.Register(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => ownTransform;
        public bool activeSelf => selfActive;
        public bool activeInHierarchy
        {
            get { for (var t = ownTransform; t != null; t = t.parentT) if (!t.go.selfActive) return false; return true; }
        }
        public bool active => activeInHierarchy;

        public void SetActive(bool value)
        {
            if (selfActive == value || isDestroyed) return;
            bool was = activeInHierarchy;
            selfActive = value;
            bool now = activeInHierarchy;
            if (was == now) return;
            if (now) EngineHost.Wake(this); else EngineHost.Sleep(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return ownTransform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour b)
            {
                EngineHost.Register(b);
                if (!isPrefab && EngineHost.suspend == 0 && activeInHierarchy) EngineHost.WakeBehaviour(b);
            }
            return c;
        }

        public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in components) if (c is T t) l.Add(t); return l.ToArray(); }
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            var t = GetComponent<T>();
            if (t != null) return t;
            foreach (var child in ownTransform.children)
            {
                var r = child.go.GetComponentInChildren<T>();
                if (r != null) return r;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            var parts = name.Trim('/').Split('/');
            foreach (var go in EngineHost.LiveObjects())
            {
                if (go.name != parts[parts.Length - 1] || !go.activeInHierarchy) continue;
                var t = go.ownTransform.parentT;
                int i = parts.Length - 2;
                for (; i >= 0 && t != null && t.go.name == parts[i]; i--) t = t.parentT;
                if (i < 0 && (!name.StartsWith("/") || t == null)) return go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var l = new List<GameObject>();
            // A tag that is not defined gives an empty array in this stub, unlike Unity, which
            // throws.
            foreach (var go in EngineHost.LiveObjects()) if (go.tag == tag && go.activeInHierarchy) l.Add(go);
            return l.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public override string name { get => go?.name; set => go.name = value; }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 position
        {
            // Only parent positions are added, so parent scale and rotation are ignored, unlike
            // Unity.
            get => parentT == null ? localPosition : parentT.position + localPosition;
            set => localPosition = parentT == null ? value : value - parentT.position;
        }

        public Transform parent => parentT;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent) => SetParent(newParent, true);
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (newParent == parentT) return;
            bool was = go.activeInHierarchy;
            var world = position;
            parentT?.children.Remove(this);
            parentT = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays) position = world;
            bool now = go.activeInHierarchy;
            if (was != now) { if (now) EngineHost.Wake(go); else EngineHost.Sleep(go); }
        }

        internal virtual void CopyFrom(Transform t)
        {
            localPosition = t.localPosition; localScale = t.localScale;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        internal override void CopyFrom(Transform t)
        {
            base.CopyFrom(t);
            if (t is RectTransform r) sizeDelta = r.sizeDelta;
        }
    }
}
