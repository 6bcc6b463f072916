// Stand-in for the Unity engine (UnityEngine): coroutines, yield instructions, AsyncOperation.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string method;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal float until;
        internal int frame;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        volatile bool done;
        float prog;
        Action<AsyncOperation> onCompleted;
        public bool isDone { get => done; protected internal set => done = value; }
        public float progress { get => prog; protected internal set => prog = value; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value?.Invoke(this); else onCompleted += value; }
            remove { onCompleted -= value; }
        }

        /// <summary>Marks the operation done (progress 1); `completed` is raised on the frame loop's thread.</summary>
        internal void Complete()
        {
            prog = 1f;
            done = true;
            FrameLoop.OnMainThread(() => { var c = onCompleted; onCompleted = null; c?.Invoke(this); });
        }
    }

    internal static class Coroutines
    {
        static readonly List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner?.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, method = method, root = routine };
            c.stack.Push(routine);
            all.Add(c);
            Advance(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var c in all.Where(c => ReferenceEquals(c.owner, owner) && which(c)).ToArray()) End(c);
        }

        internal static void Stop(GameObject g)
        {
            foreach (var c in all.Where(c => ReferenceEquals(c.owner.go, g)).ToArray()) End(c);
        }

        static void End(Coroutine c)
        {
            c.done = true;
            all.Remove(c);
        }

        static bool Ready(Coroutine c)
        {
            switch (c.wait)
            {
                case WaitForSeconds _: return Time.time >= c.until - 1e-4f;
                case Coroutine other: return other.done;
                case AsyncOperation op: return op.isDone && Time.frameCount > c.frame;
                default: return Time.frameCount > c.frame;
            }
        }

        internal static void Tick()
        {
            foreach (var c in all.ToArray())
                if (!c.done && Ready(c)) Advance(c);
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                if (!c.owner || c.stack.Count == 0) { End(c); return; }
                var e = c.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { End(c); Lifecycle.Report(ex); return; }
                if (c.done) return;
                if (!more) { c.stack.Pop(); continue; }
                var y = e.Current;
                if (y is IEnumerator nested) { c.stack.Push(nested); continue; }
                c.wait = y;
                c.frame = Time.frameCount;
                if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
                if (Ready(c) && y is Coroutine) continue;
                return;
            }
        }

        internal static void Reset() => all.Clear();
    }
}
