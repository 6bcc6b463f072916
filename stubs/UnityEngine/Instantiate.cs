// Stand-in for the Unity engine (UnityEngine): Instantiate — copies a GameObject hierarchy with its components and re-points references inside the copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Type[] plumbing = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(ScriptableObject) };

        internal static Object Clone(Object original)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            if (original is GameObject g) return CloneTree(g, map);
            if (original is Component c) { CloneTree(c.gameObject, map); return (Object)map[c]; }
            if (original is Material m) return new Material(m) { name = m.name + "(Clone)" };
            var copy = original.ShallowCopy();
            map[original] = copy;
            CopyFields(original, copy, original.GetType(), map, 0);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var root = Create(src, null, map);
            root.name = src.name + "(Clone)";
            foreach (var pair in map.ToArray())
                if (pair.Key is Component from) CopyFields(from, pair.Value, from.GetType(), map, 0);
            root.transform.localPosition = src.transform.position;
            root.transform.localRotation = src.transform.rotation;
            root.prefab = false;
            Lifecycle.HierarchyChanged(root, false);
            return root;
        }

        static GameObject Create(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name) { prefab = parent == null, active = src.active, tag = src.tag };
            if (src.transform is RectTransform) dst.AddComponent<RectTransform>();
            map[src] = dst;
            map[src.transform] = dst.transform;
            if (parent != null) { dst.transform.parentT = parent; parent.children.Add(dst.transform); }
            foreach (var c in src.components.Where(c => !(c is Transform) && !c.destroyed))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                dst.Attach(nc);
                if (c is Behaviour b) ((Behaviour)nc).on = b.on;
                map[c] = nc;
            }
            foreach (var child in src.transform.children) Create(child.gameObject, dst.transform, map);
            return dst;
        }

        static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map, int depth)
        {
            for (var t = type; t != null && t != typeof(object) && !plumbing.Contains(t); t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(Declared))
                {
                    if (f.IsNotSerialized) continue;
                    if (!engine && (!(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || f.IsInitOnly || !JsonUtility.Serializable(f.FieldType))) continue;
                    f.SetValue(dst, Copy(f.GetValue(src), map, depth + 1));
                }
            }
        }

        static object Copy(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            var t = v.GetType();
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (t.IsPrimitive || t.IsEnum || v is string || t.Assembly == typeof(Object).Assembly && t.IsValueType) return v;
            if (v is Delegate d)
                return Delegate.Combine(d.GetInvocationList().Select(x => x.Target != null && map.TryGetValue(x.Target, out var nt)
                    ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x).ToArray());
            if (depth > 10) return t.IsValueType ? v : null;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var x in (IList)v) nl.Add(Copy(x, map, depth + 1));
                return nl;
            }
            if (!t.IsSerializable && t.Assembly != typeof(Object).Assembly) return v;
            // Two fields that share one plain serializable object still share its copy in the
            // clone here. Unity serializes such objects inline, so its clone gets separate copies.
            if (map.TryGetValue(v, out var seen)) return seen;
            var copy = t.IsValueType ? v : t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            if (!t.IsValueType) map[v] = copy;
            CopyFields(v, copy, t, map, depth);
            return copy;
        }
    }
}
