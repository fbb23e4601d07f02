// Stand-in for Unity's serializer as far as scripts see it: defaults of serialized fields on a new component,
// and Object.Instantiate (the GameObject tree is cloned; references into it are remapped to the clone).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    static class Clone
    {
        static readonly Assembly stubs = typeof(Object).Assembly;
        static readonly Dictionary<(Type, bool), FieldInfo[]> fieldCache = new();

        internal static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        // A type Unity would serialize in a field.
        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return PlainClass(t);
        }
        static bool PlainClass(Type t) => t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
            && (t.Assembly == stubs || t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"));

        // Serialized fields (public or [SerializeField]) of the type and its bases below Component; with all, every
        // instance field declared in the stubs (the engine's own components copy their whole state).
        static FieldInfo[] Fields(Type type, bool all)
        {
            if (fieldCache.TryGetValue((type, all), out var cached)) return cached;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                 && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (all && t.Assembly == stubs || (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized
                        && !f.IsInitOnly && Serializable(f.FieldType))
                        list.Add(f);
            return fieldCache[(type, all)] = list.ToArray();
        }

        // Serializer defaults: null strings "", null arrays and lists empty, null [Serializable] class fields fresh instances.
        internal static void Defaults(object obj, int depth)
        {
            if (depth > 7) return;
            foreach (var f in Fields(obj.GetType(), false))
            {
                var ft = f.FieldType;
                var v = f.GetValue(obj);
                if (v == null)
                {
                    if (ft == typeof(string)) f.SetValue(obj, "");
                    else if (ft.IsArray) f.SetValue(obj, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (PlainClass(ft) || ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    {
                        f.SetValue(obj, v = New(ft));
                        if (v is not IList) Defaults(v, depth + 1);
                    }
                }
                else if (PlainClass(ft) && !(v is IList)) Defaults(v, depth + 1);
            }
        }

        internal static Object Copy(Object original, Vector3? position, Quaternion? rotation, Transform parent)
        {
            if (original is not GameObject && original is not Component)
            {
                var o = (Object)New(original.GetType());
                var m = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = o };
                foreach (var f in Fields(original.GetType(), true)) f.SetValue(o, Value(f.GetValue(original), m, 0));
                o.name = original.name + "(Clone)";
                return o;
            }
            var srcRoot = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var root = Build(srcRoot, null, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Transform || pair.Key is GameObject) continue;
                foreach (var f in Fields(pair.Key.GetType(), true)) f.SetValue(pair.Value, Value(f.GetValue(pair.Key), map, 0));
                if (pair.Key is Behaviour b) ((Behaviour)pair.Value).enabledSelf = b.enabledSelf;
            }
            root.name = srcRoot.name + "(Clone)";
            var rt = root.transform;
            if (parent != null) { rt.parentT = parent; parent.children.Add(rt); }
            if (position.HasValue) rt.position = position.Value;
            if (rotation.HasValue) rt.rotation = rotation.Value;
            root.asset = false;
            root.RefreshTree();
            return (Object)map[original];
        }

        // Creates the clone's objects and components, with no messages (the root is an asset until done).
        static GameObject Build(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, parent == null, src.transform.GetType()) { tag = src.tag, layer = src.layer };
            if (!src.activeSelf) go.SetActive(false);
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyLocal(src.transform);
            if (parent != null) { go.transform.parentT = parent; parent.children.Add(go.transform); }
            foreach (var c in src.comps)
            {
                if (c is Transform) continue;
                var cc = (Component)New(c.GetType());
                cc.go = go;
                go.comps.Add(cc);
                map[c] = cc;
            }
            foreach (var ch in src.transform.children) Build(ch.gameObject, go.transform, map);
            return go;
        }

        static object Value(object v, Dictionary<object, object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string: return v;
                case Array a:
                    var arr = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < arr.Length; i++) arr.SetValue(Value(a.GetValue(i), map, depth + 1), i);
                    return arr;
            }
            var t = v.GetType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)New(t);
                foreach (var x in (IList)v) list.Add(Value(x, map, depth + 1));
                return list;
            }
            if (t.IsValueType || !PlainClass(t) || depth > 10) return v;
            var copy = New(t);
            foreach (var f in Fields(t, true)) f.SetValue(copy, Value(f.GetValue(v), map, depth + 1));
            return copy;
        }
    }
}
