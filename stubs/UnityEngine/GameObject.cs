// Stands in for UnityEngine.GameObject: a named, tagged, activatable holder of components in the hierarchy.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal bool m_activeSelf = true, m_placeholder, m_asset;
        internal long m_shown;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        /// <summary>
        /// Every new object gets a RectTransform here, while Unity's new GameObject gets a plain
        /// Transform.
        /// </summary>
        public GameObject(string name)
        {
            this.name = name;
            Engine.s_objects.Add(this);
            AddRaw(typeof(RectTransform));
            m_shown = ++Engine.s_shownCounter;
        }

        public Transform transform => (Transform)m_components[0];
        public GameObject gameObject => this;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy => m_activeSelf && !m_asset && !m_destroyed && (transform.m_parent == null || transform.m_parent.m_go.activeInHierarchy);
        public void SetActive(bool value) => Engine.SetActive(this, value);
        /// <summary>
        /// Any string is accepted here, unlike Unity, where setting a tag that is not defined
        /// throws.
        /// </summary>
        public string tag { get => m_tag; set => m_tag = value; }

        public static GameObject Find(string name)
        {
            foreach (var go in Engine.s_objects)
                if (go.activeInHierarchy && (name.Contains('/') ? Engine.PathOf(go).EndsWith(name.StartsWith("/") ? name : "/" + name) : go.name == name))
                    return go;
            return null;
        }

        internal Component Find(Type type)
        {
            foreach (var c in m_components)
                if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }

        public Component GetComponent(Type type)
        {
            var c = Find(type);
            // A placeholder object creates a missing concrete component on demand, while Unity's
            // GetComponent never adds one and returns null.
            if (c == null && m_placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract) c = AddComponent(type);
            return c;
        }
        public T GetComponent<T>() => GetComponent(typeof(T)) is T t ? t : default;
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_components) if (c is T t && !c.m_destroyed) list.Add(t);
            return list.ToArray();
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, includeInactive, list);
            return list.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            list.AddRange(go.GetComponents<T>());
            foreach (var ch in go.transform.m_children) Collect(ch.m_go, includeInactive, list);
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.m_parent)
                if (t.m_go.Find(typeof(T)) is T c) return c;
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (Find(r.m_type) == null) AddComponent(r.m_type);
            var c = AddRaw(type);
            Engine.Added(c);
            return c;
        }

        internal Component AddRaw(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type) && m_components.Count > 0) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_go = this;
            m_components.Add(c);
            return c;
        }
    }
}
