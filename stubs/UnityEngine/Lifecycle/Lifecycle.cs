// Stand-in for the Unity engine (UnityEngine): the message sender — Awake/OnEnable/Start/Update…/OnDisable/OnDestroy order, activation, destroy queue.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly List<Object> pending = new List<Object>();
        static readonly List<(Object obj, float at)> timed = new List<(Object, float)>();

        internal static MethodInfo Find(Type type, string name, int args)
        {
            lock (cache)
            {
                if (cache.TryGetValue((type, name, args), out var found)) return found;
                for (var t = type; t != null && found == null; t = t.BaseType)
                    found = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethodDefinition);
                return cache[(type, name, args)] = found;
            }
        }

        internal static bool Send(Object target, string name, object arg = null, bool hasArg = false)
        {
            var m = hasArg ? Find(target.GetType(), name, 1) ?? Find(target.GetType(), name, 0) : Find(target.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                var r = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Report(ex.InnerException ?? ex); }
            return true;
        }

        internal static void Report(Exception e)
        {
            lock (FrameLoop.Exceptions) FrameLoop.Exceptions.Add(e);
            Debug.LogException(e);
        }

        internal static Behaviour[] Behaviours => Object.live.Values.OfType<Behaviour>().ToArray();

        internal static void Added(Component c)
        {
            if (c is Behaviour b && c.go.activeInHierarchy) Wake(b);
        }

        static void Wake(Behaviour b)
        {
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.enableCalled && !b.destroyed && b.go.activeInHierarchy) { b.enableCalled = true; Send(b, "OnEnable"); }
        }

        internal static void HierarchyChanged(GameObject g, bool was)
        {
            if (was == g.activeInHierarchy) return;
            if (was) Deactivate(g); else Activate(g);
        }

        static void Activate(GameObject g)
        {
            foreach (var c in g.components.ToArray())
            {
                if (!g.activeInHierarchy || g.destroyed) return;
                if (c is Behaviour b && !b.destroyed) Wake(b);
            }
            foreach (var t in g.transform.children.ToArray())
                if (g.activeInHierarchy && t.gameObject.active) Activate(t.gameObject);
        }

        static void Deactivate(GameObject g)
        {
            Coroutines.Stop(g);
            foreach (var c in g.components.ToArray())
                if (c is Behaviour b && b.enableCalled) { b.enableCalled = false; Send(b, "OnDisable"); }
            foreach (var t in g.transform.children.ToArray())
                if (t.gameObject.active) Deactivate(t.gameObject);
        }

        internal static void QueueDestroy(Object o, float t)
        {
            if (t > 0) timed.Add((o, Time.time + t)); else if (!pending.Contains(o)) pending.Add(o);
        }

        internal static void FlushDestroys()
        {
            foreach (var d in timed.Where(d => d.at <= Time.time).ToArray()) { timed.Remove(d); pending.Add(d.obj); }
            while (pending.Count > 0)
            {
                var batch = pending.ToArray();
                pending.Clear();
                foreach (var o in batch) if (!o.destroyed) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o is GameObject g)
            {
                if (g.activeInHierarchy) Deactivate(g);
                DestroyTree(g);
                g.transform.parentT?.children.Remove(g.transform);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb) Coroutines.Stop(mb, _ => true);
                if (c is Behaviour b && b.enableCalled) { b.enableCalled = false; Send(b, "OnDisable"); }
                if (c is Behaviour b2 && b2.awoken) Send(b2, "OnDestroy");
                c.go.components.Remove(c);
                Dead(c);
            }
            else
            {
                if (o is ScriptableObject) { Send(o, "OnDisable"); Send(o, "OnDestroy"); }
                Dead(o);
            }
        }

        static void DestroyTree(GameObject g)
        {
            Coroutines.Stop(g);
            foreach (var c in g.components.ToArray())
                if (c is Behaviour b && b.awoken && !b.destroyed) Send(b, "OnDestroy");
            foreach (var t in g.transform.children.ToArray()) DestroyTree(t.gameObject);
            foreach (var c in g.components) Dead(c);
            Dead(g);
        }

        static void Dead(Object o)
        {
            o.destroyed = true;
            Object.live.Remove(o.GetInstanceID());
        }

        internal static void Frame()
        {
            FlushDestroys(); // objects destroyed before their first frame (e.g. in Awake) never Start, as in Unity
            for (int pass = 0; pass < 10; pass++)
            {
                var todo = Behaviours.Where(b => b.awoken && !b.started && b.isActiveAndEnabled).ToArray();
                if (todo.Length == 0) break;
                foreach (var b in todo)
                    if (!b.started && b.isActiveAndEnabled) { b.started = true; Send(b, "Start"); }
            }
            var run = Behaviours.Where(b => b.started && b.isActiveAndEnabled).ToArray();
            // FixedUpdate runs exactly once per frame here, with no fixed timestep. Unity runs it
            // zero or more times a frame, depending on Time.fixedDeltaTime and the time elapsed.
            Each(run, "FixedUpdate");
            Each(run, "Update");
            Coroutines.Tick();
            Each(run, "LateUpdate");
            FlushDestroys();
        }

        static void Each(Behaviour[] run, string message)
        {
            foreach (var b in run) if (b.isActiveAndEnabled) Send(b, message);
        }

        internal static void Broadcast(string message, object arg, bool hasArg)
        {
            foreach (var b in Behaviours) if (b.isActiveAndEnabled) Send(b, message, arg, hasArg);
        }

        internal static void Reset()
        {
            pending.Clear();
            timed.Clear();
            foreach (var g in GameObject.All.Where(g => g.transform.parent == null)) if (!g.destroyed) DestroyNow(g);
            foreach (var o in Object.live.Values.ToArray()) DestroyNow(o);
            Object.live.Clear();
        }
    }
}
