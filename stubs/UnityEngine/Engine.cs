// Stand-in for the Unity engine (native core): object registry, component lifecycle, magic methods, destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static partial class Engine
    {
        internal static GameObject constructingFor;
        internal static readonly List<GameObject> gameObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<(Object obj, float time)> pendingDestroys = new List<(Object, float)>();
        private static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();

        // ---- construction ----

        internal static void Construct(GameObject go, Type transformType)
        {
            GameObject previous = constructingFor;
            constructingFor = go;
            try { go.components.Add((Component)Activator.CreateInstance(transformType, true)); }
            finally { constructingFor = previous; }
        }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            GameObject previous = constructingFor;
            constructingFor = go;
            try
            {
                var c = (Component)Activator.CreateInstance(type, true);
                c.owner = go;
                return c;
            }
            finally { constructingFor = previous; }
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("AddComponent asking for invalid type " + type);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type.IsInstanceOfType(go.transform)) return go.transform;
                if (type == typeof(RectTransform)) return go.transform.ReplaceWithRectTransform();
                Debug.LogError("Cannot add a second Transform");
                return null;
            }
            if (type.IsDefined(typeof(DisallowMultipleComponent), true) && go.GetComponent(type) != null)
            {
                Debug.LogWarning("Can't add component '" + type.Name + "' to " + go.name + " because it already has one");
                return null;
            }
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && go.GetComponent(t) == null) AddComponent(go, t);
            Component c = CreateComponent(go, type);
            FillSerializedDefaults(c, 0);
            go.components.Add(c);
            if (c is MonoBehaviour mb)
            {
                Register(mb);
                UpdateState(mb);
            }
            return c;
        }

        internal static void Register(MonoBehaviour mb)
        {
            if (mb.registered) return;
            mb.registered = true;
            behaviours.Add(mb);
        }

        // ---- lifecycle ----

        /// <summary>Brings a behaviour's Awake/OnEnable/OnDisable state in line with its object and enabled flag.</summary>
        internal static void UpdateState(MonoBehaviour mb)
        {
            if (mb.destroyed || mb.owner == null) return;
            if (!mb.awoken && mb.owner.IsLive)
            {
                mb.awoken = true;
                CallMagic(mb, "Awake");
            }
            bool shouldBeEnabled = mb.awoken && !mb.destroyed && mb.enabled && mb.owner.IsLive;
            if (shouldBeEnabled && !mb.onEnabledCalled)
            {
                mb.onEnabledCalled = true;
                CallMagic(mb, "OnEnable");
            }
            else if (!shouldBeEnabled && mb.onEnabledCalled)
            {
                mb.onEnabledCalled = false;
                CallMagic(mb, "OnDisable");
            }
        }

        internal static List<GameObject> Hierarchy(GameObject root)
        {
            var list = new List<GameObject>();
            void Walk(Transform t)
            {
                list.Add(t.gameObject);
                foreach (Transform c in t.children.ToArray()) Walk(c);
            }
            Walk(root.transform);
            return list;
        }

        /// <summary>Re-evaluates every behaviour under root after an activity or parent change.</summary>
        internal static void RefreshHierarchy(GameObject root)
        {
            foreach (GameObject g in Hierarchy(root))
            {
                bool live = g.IsLive;
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb)) continue;
                    UpdateState(mb);
                    if (!live) Scheduler.Stop(mb, co => true);
                }
            }
        }

        // ---- magic methods ----

        internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            var key = (type, name, parameterCount);
            if (methodCache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition);
                if (found != null) break;
            }
            methodCache[key] = found;
            return found;
        }

        /// <summary>Calls a parameterless method by name (private or inherited); an exception is logged, as Unity does.</summary>
        internal static object CallMagic(object target, string name)
        {
            MethodInfo m = FindMethod(target.GetType(), name, 0);
            if (m == null) return null;
            object result = Call(target, m, null);
            if (result is IEnumerator routine && target is MonoBehaviour mb && name == "Start")
                mb.StartCoroutine(routine);
            return result;
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }

        // ---- finding ----

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return gameObjects.ToArray().Where(g => !g.destroyed && !g.isPrefab && !g.suspended);
        }

        internal static IEnumerable<Object> FindComponents(Type type, bool includeInactive)
        {
            bool wantsGameObject = type == typeof(GameObject);
            foreach (GameObject g in SceneObjects())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (wantsGameObject) { yield return g; continue; }
                foreach (Component c in g.components.ToArray())
                    if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            if (obj.destroyPending) return;
            if (delay <= 0f) obj.destroyPending = true;
            pendingDestroys.Add((obj, Time.time + Math.Max(0f, delay)));
        }

        /// <summary>Destroys every object whose destruction is due (end of frame).</summary>
        internal static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = pendingDestroys.Where(p => p.time <= Time.time || p.obj.destroyPending).ToList();
                if (due.Count == 0) break;
                pendingDestroys.RemoveAll(p => due.Exists(d => ReferenceEquals(d.obj, p.obj) && d.time == p.time));
                foreach (var p in due) DestroyNow(p.obj);
            }
            behaviours.RemoveAll(b => b.destroyed);
            gameObjects.RemoveAll(g => g.destroyed);
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            switch (obj)
            {
                case GameObject go:
                    DestroyGameObject(go);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject '" + t.name + "' instead.");
                    break;
                case Component c:
                    if (c is MonoBehaviour mb)
                    {
                        if (mb.onEnabledCalled) { mb.onEnabledCalled = false; CallMagic(mb, "OnDisable"); }
                        if (mb.awoken) CallMagic(mb, "OnDestroy");
                        Scheduler.Stop(mb, co => true);
                        Scheduler.CancelInvoke(mb, null);
                    }
                    c.destroyed = true;
                    if (c.owner != null) RemoveRef(c.owner.components, c);
                    break;
                case ScriptableObject so:
                    CallMagic(so, "OnDisable");
                    CallMagic(so, "OnDestroy");
                    so.destroyed = true;
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = Hierarchy(go);
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && mb.onEnabledCalled && !mb.destroyed)
                    {
                        mb.onEnabledCalled = false;
                        CallMagic(mb, "OnDisable");
                    }
            foreach (GameObject g in all)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && !mb.destroyed)
                    {
                        if (mb.awoken) CallMagic(mb, "OnDestroy");
                        Scheduler.Stop(mb, co => true);
                        Scheduler.CancelInvoke(mb, null);
                    }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
            Transform parent = go.transform.parent;
            if (parent != null) RemoveRef(parent.children, go.transform);
        }

        /// <summary>Destroys the given root objects at once (scene unload, Host.Reset).</summary>
        internal static void DestroyRoots(Func<GameObject, bool> which)
        {
            foreach (GameObject g in gameObjects.ToArray())
                if (!g.destroyed && g.transform.parent == null && which(g)) DestroyNow(g);
            pendingDestroys.RemoveAll(p => p.obj.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            gameObjects.RemoveAll(g => g.destroyed);
        }

        /// <summary>List.Remove by reference (Object.Equals treats all destroyed objects as equal, as in Unity).</summary>
        internal static void RemoveRef<T>(List<T> list, T item) where T : class
        {
            int i = IndexOfRef(list, item);
            if (i >= 0) list.RemoveAt(i);
        }

        internal static int IndexOfRef<T>(List<T> list, T item) where T : class
        {
            for (int i = 0; i < list.Count; i++)
                if (ReferenceEquals(list[i], item)) return i;
            return -1;
        }

        internal static void Clear()
        {
            pendingDestroys.Clear();
            behaviours.Clear();
            gameObjects.Clear();
            constructingFor = null;
        }
    }
}
