// Stand-in for UnityEngine (engine not available here): the copy Instantiate makes, by Unity's serialization rules.
// Project classes: public and [SerializeField] fields of serializable types are copied (UnityEngine.Object references
// inside the copied hierarchy are remapped to the copies, others kept); other fields keep their initial values.
// Engine stand-in components (namespace UnityEngine*): all their fields are copied; delegates never are.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    static class ObjectCopier
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly object Skip = new object();

        internal static GameObject CopyHierarchy(GameObject src, Dictionary<Object, Object> map)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            var copy = Shell(src, null, map, pairs);
            foreach (var p in pairs) CopyFields(p.Key, p.Value, p.Key.GetType(), map, 0);
            return copy;
        }

        static GameObject Shell(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, src.m_Transform is RectTransform);
            go.tag = src.tag; go.layer = src.layer;
            go.m_ActiveSelf = src.activeSelf;
            go.m_Placeholder = src.m_Placeholder; go.m_Blank = src.m_Blank;
            go.m_WasActive = false;
            var st = src.m_Transform; var dt = go.m_Transform;
            dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
            if (st is RectTransform sr && dt is RectTransform dr)
            {
                dr.sizeDelta = sr.sizeDelta; dr.pivot = sr.pivot; dr.anchorMin = sr.anchorMin; dr.anchorMax = sr.anchorMax;
            }
            if (parent != null) { dt.m_Parent = parent; parent.m_Children.Add(dt); }
            map[src] = go; map[st] = dt;
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.m_GameObject = go;
                go.m_Components.Add(n);
                if (n is Behaviour nb) nb.m_Enabled = ((Behaviour)c).m_Enabled;
                if (n is MonoBehaviour mb) EngineLoop.Register(mb);
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (var ch in st.m_Children.ToArray()) Shell(ch.m_GameObject, dt, map, pairs);
            return go;
        }

        internal static object ShallowClone(Object original)
        {
            var n = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, n, original.GetType(), new Dictionary<Object, Object>(), 0);
            return n;
        }

        static bool IsEngineType(Type t) { return t.Namespace != null && t.Namespace.StartsWith("UnityEngine"); }
        static bool IsCoreType(Type t)
        {
            return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(object);
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<Object, Object> map, int depth)
        {
            for (var t = type; t != null && !IsCoreType(t); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (var f in t.GetFields(Fields))
                {
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType))) continue;
                    var v = Copy(f.GetValue(src), f.FieldType, map, depth, engine);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsPointer) return false;
            if (t.IsArray) return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
            // A list passes whatever its element type, so nested containers such as
            // List<List<int>> or an array of lists are copied here, unlike Unity, which does not
            // serialize nested containers and leaves such a field at its initial value in the
            // copy.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            return IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericTypeDefinition && !(t.Namespace ?? "").StartsWith("System");
        }

        static object Copy(object v, Type declared, Dictionary<Object, Object> map, int depth, bool engine)
        {
            // A null value stays null in the copy, even for a field of a [Serializable] project
            // class, where Unity's copy holds a new instance with that class's defaults, since its
            // serializer keeps no null for such classes.
            if (v == null) return null;
            if (v is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Delegate) return Skip;
            if (depth > 8) return Skip;
            if (t.IsArray)
            {
                var a = (Array)v; var et = t.GetElementType();
                var r = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) { var e = Copy(a.GetValue(i), et, map, depth + 1, engine); r.SetValue(e == Skip ? null : e, i); }
                return r;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var et = t.GetGenericArguments()[0];
                var r = (IList)Activator.CreateInstance(t);
                if (typeof(Delegate).IsAssignableFrom(et)) return r;
                foreach (var e in (IList)v) { var c = Copy(e, et, map, depth + 1, engine); r.Add(c == Skip ? null : c); }
                return r;
            }
            if (t.IsValueType) return v;
            bool ser = IsEngineType(t) || t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
            if (!ser) return Skip;
            object n;
            try { n = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : FormatterServices.GetUninitializedObject(t); }
            catch (Exception) { return v; }
            CopyFields(v, n, t, map, depth + 1);
            return n;
        }
    }
}
