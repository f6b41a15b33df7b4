// Stand-in for the Unity engine (UnityEngine.GameObject): components, activity, tags, lookup by name.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool dontDestroyOnLoad;
        internal bool prefabRoot;
        internal bool suspended; // under construction by Instantiate: no lifecycle yet
        /// <summary>
        /// tag and layer are plain fields here, so any value is kept. In Unity, setting a tag that
        /// is not defined throws, and a layer outside 0 to 31 is refused with an error.
        /// </summary>
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool register, Type transformType = null)
        {
            this.name = name;
            Engine.Construct(this, transformType ?? typeof(Transform));
            if (register) Engine.gameObjects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }

        /// <summary>Active itself and every parent active (prefab assets count by their own flags).</summary>
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfValue) return false;
                return true;
            }
        }

        /// <summary>True when this object is part of a host prefab (Host.NewPrefab) rather than of the scene.</summary>
        public bool isPrefab
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.gameObject.prefabRoot) return true;
                return false;
            }
        }

        /// <summary>Takes part in the scene's lifecycle: active, not a prefab, not being built, not destroyed.</summary>
        internal bool IsLive
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = transform; t != null; t = t.parent)
                {
                    GameObject g = t.gameObject;
                    if (!g.activeSelfValue || g.prefabRoot || g.suspended) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            activeSelfValue = value;
            Engine.RefreshHierarchy(this);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            return null;
        }

        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }

        public T GetComponentInChildren<T>() { return (T)(object)ComponentsInChildren(typeof(T), false).FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>() { return ComponentsInChildren(typeof(T), false).Cast<T>().ToArray(); }

        public T GetComponentInParent<T>() { return (T)(object)ComponentsInParent(typeof(T), false).FirstOrDefault(); }

        internal List<Component> ComponentsInChildren(Type type, bool includeInactive)
        {
            var result = new List<Component>();
            if (includeInactive || activeInHierarchy) Collect(this, type, includeInactive, result);
            return result;
        }

        private static void Collect(GameObject g, Type type, bool includeInactive, List<Component> result)
        {
            result.AddRange(g.GetComponents(type));
            foreach (Transform child in g.transform.children.ToArray())
                if (!child.destroyed && (includeInactive || child.gameObject.activeSelfValue))
                    Collect(child.gameObject, type, includeInactive, result);
        }

        internal IEnumerable<Component> ComponentsInParent(Type type, bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.GetComponents(type)) yield return c;
            }
        }
    }
}
