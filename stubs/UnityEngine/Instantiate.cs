// Stand-in for the Unity engine (Object.Instantiate and the serializer): clones hierarchies, deep-copies serialized fields, remaps references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static partial class Engine
    {
        private static readonly Assembly engineAssembly = typeof(Engine).Assembly;
        private const int MaxDepth = 10;

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            var map = new Dictionary<object, Object>(ReferenceEqualityComparer.Instance);
            if (source == null)
            {
                Object asset = (Object)NewInstance(original.GetType());
                map[original] = asset;
                CopyFields(original, asset, original.GetType(), map, 0);
                asset.name = original.name + "(Clone)";
                if (asset is ScriptableObject)
                {
                    CallMagic(asset, "Awake");
                    CallMagic(asset, "OnEnable");
                }
                return asset;
            }

            var pairs = new List<(object src, object dst)>();
            GameObject clone = CloneHierarchy(source, map, pairs);
            clone.suspended = true;
            foreach (var (src, dst) in pairs) CopyFields(src, dst, src.GetType(), map, 0);
            clone.name = source.name + "(Clone)";

            Transform ct = clone.transform, st = source.transform;
            if (parent != null) ct.AttachRaw(parent);
            if (position.HasValue)
            {
                ct.position = position.Value;
                ct.rotation = rotation ?? Quaternion.identity;
            }
            else if (parent == null || worldSpace)
            {
                ct.position = st.position;
                ct.rotation = st.rotation;
            }

            foreach (GameObject g in Hierarchy(clone))
            {
                gameObjects.Add(g);
                foreach (Component c in g.components)
                    if (c is MonoBehaviour mb) Register(mb);
            }
            clone.suspended = false;
            RefreshHierarchy(clone);
            return original is GameObject ? clone : map[original];
        }

        private static GameObject CloneHierarchy(GameObject src, Dictionary<object, Object> map, List<(object, object)> pairs)
        {
            var go = new GameObject(src.name, false, src.transform.GetType());
            go.activeSelfValue = src.activeSelfValue;
            go.tag = src.tag;
            go.layer = src.layer;
            go.hideFlags = src.hideFlags;
            map[src] = go;
            map[src.transform] = go.transform;
            pairs.Add((src.transform, go.transform));
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component copy = CreateComponent(go, c.GetType());
                go.components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in src.transform.children)
            {
                if (child.destroyed) continue;
                CloneHierarchy(child.gameObject, map, pairs).transform.AttachRaw(go.transform);
            }
            return go;
        }

        internal static object NewInstance(Type type)
        {
            if (type.IsValueType) return RuntimeHelpers.GetUninitializedObject(type);
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            object obj = ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
            if (!(obj is Object)) FillSerializedDefaults(obj, 0);
            return obj;
        }

        private static bool IsEngineField(FieldInfo f) { return f.DeclaringType.Assembly == engineAssembly; }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsLiteral || f.IsInitOnly) continue;
                    if (IsEngineField(f)) { yield return f; continue; }
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (IsSerializableType(f.FieldType)) yield return f;
                }
        }

        private static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        private static bool IsSerializableClass(Type t)
        {
            return !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters && (t.Attributes & TypeAttributes.Serializable) != 0
                && t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
        }

        /// <summary>The field types Unity's serializer keeps for a script's field.</summary>
        internal static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableElement(t.GetElementType());
            if (IsList(t)) return IsSerializableElement(t.GetGenericArguments()[0]);
            if (t.IsValueType) return t.Assembly == engineAssembly || IsSerializableClass(t);
            return IsSerializableClass(t);
        }

        private static bool IsSerializableElement(Type e) { return !e.IsArray && !IsList(e) && IsSerializableType(e); }

        /// <summary>Unity's serializer never leaves these fields null: strings, arrays, lists, serializable classes.</summary>
        internal static void FillSerializedDefaults(object obj, int depth)
        {
            if (obj == null || depth > 6) return;
            foreach (FieldInfo f in SerializedFields(obj.GetType()))
            {
                if (IsEngineField(f) || f.GetValue(obj) != null) continue;
                object value = DefaultFor(f.FieldType, depth);
                if (value != null) f.SetValue(obj, value);
            }
        }

        private static object DefaultFor(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (IsList(t)) return Activator.CreateInstance(t);
            if (!t.IsValueType && !typeof(Object).IsAssignableFrom(t) && IsSerializableClass(t) && depth < 6)
            {
                object o = NewInstanceShallow(t);
                FillSerializedDefaults(o, depth + 1);
                return o;
            }
            return null;
        }

        private static object NewInstanceShallow(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        private static void CopyFields(object src, object dst, Type type, Dictionary<object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(type))
            {
                if (TryCopy(f.GetValue(src), f.FieldType, map, depth, IsEngineField(f), out object copy))
                    f.SetValue(dst, copy);
            }
        }

        private static bool TryCopy(object value, Type declared, Dictionary<object, Object> map, int depth, bool engine, out object copy)
        {
            copy = null;
            if (value == null)
            {
                if (!engine) copy = DefaultFor(declared, depth);
                return true;
            }
            if (value is Object uo)
            {
                copy = map.TryGetValue(uo, out Object mapped) ? mapped : uo;
                return true;
            }
            Type vt = value.GetType();
            if (vt.IsPrimitive || vt.IsEnum || value is string || value is decimal)
            {
                copy = value;
                return true;
            }
            if (depth > MaxDepth) return true;
            if (value is Array array && array.Rank == 1)
            {
                Type element = engine ? vt.GetElementType() : declared.GetElementType();
                Array result = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                    if (TryCopy(array.GetValue(i), element, map, depth + 1, engine, out object item)) result.SetValue(item, i);
                copy = result;
                return true;
            }
            if (IsList(vt))
            {
                Type listType = engine ? vt : declared;
                Type element = listType.GetGenericArguments()[0];
                var result = (IList)Activator.CreateInstance(listType);
                foreach (object item in (IList)value)
                    result.Add(TryCopy(item, element, map, depth + 1, engine, out object c) ? c : null);
                copy = result;
                return true;
            }
            if (engine && value is IDictionary dictionary)
            {
                var result = (IDictionary)Activator.CreateInstance(vt);
                foreach (DictionaryEntry e in dictionary)
                    result[e.Key] = TryCopy(e.Value, typeof(object), map, depth + 1, true, out object c) ? c : e.Value;
                copy = result;
                return true;
            }
            if (vt.IsValueType)
            {
                if (vt.Assembly == engineAssembly) { copy = value; return true; }
                object boxed = RuntimeHelpers.GetUninitializedObject(vt);
                CopyFields(value, boxed, vt, map, depth + 1);
                copy = boxed;
                return true;
            }
            Type target = engine ? vt : declared;
            if (IsSerializableClass(target) && target.IsAssignableFrom(vt))
            {
                object result = NewInstanceShallow(target);
                CopyFields(value, result, target, map, depth + 1);
                copy = result;
                return true;
            }
            copy = value;
            return engine;
        }
    }
}
