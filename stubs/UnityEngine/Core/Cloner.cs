// Stand-in for the game engine (UnityEngine): what Instantiate copies, and how.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Type[] stops = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject), typeof(Transform) };

        internal static Object Clone(Object original, Transform parent, bool worldStays, Tuple<Vector3, Quaternion> at)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var src = original as GameObject ?? (original as Component)?.go;
            if (src == null)
            {
                var o = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = o;
                CopyFields(original, o, map, 0);
                o.name = original.name + "(Clone)";
                return o;
            }
            GameObject copy;
            Engine.hold++;
            try
            {
                copy = CopyTree(src, map);
                copy.name = src.name + "(Clone)";
                foreach (var kv in map.ToArray())
                {
                    if (kv.Key is Transform ta && kv.Value is Transform tb) { tb.lp = ta.lp; tb.lr = ta.lr; tb.ls = ta.ls; }
                    if (kv.Key is Behaviour ba) ((Behaviour)kv.Value).m_Enabled = ba.m_Enabled;
                    if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map, 0);
                }
                var t = copy.transform;
                if (at != null) { t.lp = at.Item1; t.lr = at.Item2; }
                else if (worldStays) { t.lp = src.transform.position; t.lr = src.transform.rotation; }
                if (parent != null) t.SetParent(parent, worldStays);
            }
            finally { Engine.hold--; }
            if (Engine.hold == 0) Engine.SyncTree(copy);
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { layer = src.layer, tag = src.tag, self = src.self };
            if (src.transform is RectTransform) g.ReplaceTransform(new RectTransform());
            map[src] = g;
            map[src.transform] = g.transform;
            foreach (var c in src.comps.Skip(1))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.comps.Add(n);
                map[c] = n;
            }
            foreach (var ch in src.transform.children)
            {
                var cg = CopyTree(ch.go, map);
                cg.transform.parentT = g.transform;
                g.transform.children.Add(cg.transform);
            }
            return g;
        }

        static void CopyFields(object src, object dst, IDictionary<Object, Object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(object) && Array.IndexOf(stops, t) < 0; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (Serialized(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.DeclaringType.Assembly == typeof(Object).Assembly) return true;
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType);
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)
                || (!t.IsAbstract && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false));
        }

        static object CopyValue(object v, IDictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object uo) return map.TryGetValue(uo, out var m) ? m : v;
            // Every listener in the event is copied, including runtime ones added through
            // AddListener, and a listener whose target object was cloned is rebound to that clone;
            // Unity's Instantiate carries over only persistent listeners, so a clone there starts
            // without the runtime ones.
            if (v is UnityEventBase ue) return ue.Copy(map);
            var type = v.GetType();
            if (v is Array a && type.GetArrayRank() == 1)
            {
                var n = Array.CreateInstance(type.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
                return n;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(type);
                foreach (var x in (IList)v) n.Add(CopyValue(x, map, depth + 1));
                return n;
            }
            if (depth > 10 || type.IsGenericType || typeof(Delegate).IsAssignableFrom(type) || !type.IsDefined(typeof(SerializableAttribute), false)) return v;
            var o = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
            CopyFields(v, o, map, depth + 1);
            return o;
        }
    }
}
