// Stand-in for the Unity engine (UnityEngine.Object): names, ids, fake-null on destroyed objects, Destroy, Instantiate, Find.
using System;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        DontSave = 52, HideAndDontSave = 61
    }

    [Serializable]
    public class Object
    {
        private static int nextId;
        [NonSerialized] private readonly int instanceId = --nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal bool destroyPending;
        [SerializeField] private string m_Name = "";
        public HideFlags hideFlags;

        public string name
        {
            get { return GetNameInternal(); }
            set { SetNameInternal(value); }
        }

        internal virtual string GetNameInternal() { return m_Name; }
        internal virtual void SetNameInternal(string value) { m_Name = value ?? ""; }
        public override int GetHashCode() { return instanceId; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static implicit operator bool(Object exists) { return !IsNull(exists); }

        public static bool operator ==(Object x, Object y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        // ---- destruction ----

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(go)) return;
            go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        // ---- instantiation ----

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Engine.Clone(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Engine.Clone(original, null, true, position, rotation);
        }

        // ---- finding ----

        public static Object FindObjectOfType(Type type) { return Engine.FindComponents(type, false).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindComponents(typeof(T), false).Cast<T>().ToArray(); }
    }
}
