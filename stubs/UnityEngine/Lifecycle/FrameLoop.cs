// Stand-in for the Unity engine (UnityEngine): the frame driver (stand-in only) and the simulated clock Time.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class FrameLoop
    {
        public static float frameTime = 1f / 30f;
        public static readonly List<Exception> Exceptions = new List<Exception>();
        static readonly List<Task> tasks = new List<Task>();
        static readonly Queue<Action> mainQueue = new Queue<Action>();
        static int mainThread;

        internal static void Track(Task task) { lock (tasks) tasks.Add(task); }

        internal static void OnMainThread(Action a)
        {
            if (Thread.CurrentThread.ManagedThreadId == mainThread) a();
            else lock (mainQueue) mainQueue.Enqueue(a);
        }

        static void Drain()
        {
            Task[] waiting;
            lock (tasks) { waiting = tasks.ToArray(); tasks.Clear(); }
            foreach (var t in waiting) try { t.Wait(TimeSpan.FromSeconds(30)); } catch (Exception) { }
            while (true)
            {
                Action a;
                lock (mainQueue) { if (mainQueue.Count == 0) return; a = mainQueue.Dequeue(); }
                try { a(); } catch (Exception e) { Lifecycle.Report(e); }
            }
        }

        public static void Step()
        {
            mainThread = Thread.CurrentThread.ManagedThreadId;
            Drain();
            Time.Advance(frameTime);
            SceneManagement.SceneManager.Process();
            Lifecycle.Frame();
        }

        /// <summary>Set by the host: the game's clock keeps pace with the wall clock (Run lets real seconds pass); tests keep the simulated clock.</summary>
        public static bool realTime;
        static readonly System.Diagnostics.Stopwatch wall = System.Diagnostics.Stopwatch.StartNew();

        public static void Run(float seconds)
        {
            if (realTime)
                for (var end = wall.Elapsed.TotalSeconds + seconds; wall.Elapsed.TotalSeconds < end; Thread.Sleep(1)) CatchUp();
            else
                for (float t = 0; t < seconds - frameTime / 2; t += frameTime) Step();
        }

        /// <summary>In real time, runs the frames of the wall-clock time gone by since the last one.</summary>
        public static void CatchUp()
        {
            while (realTime && Time.unscaledTime < wall.Elapsed.TotalSeconds) Step();
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            for (float t = 0; ; t += frameTime)
            {
                if (condition()) return true;
                if (t >= maxSeconds) return false;
                Step();
            }
        }

        /// <summary>Sends OnApplicationPause(paused) to every active behaviour.</summary>
        public static void ApplicationPause(bool paused) => Lifecycle.Broadcast("OnApplicationPause", paused, true);

        public static void Reset()
        {
            mainThread = Thread.CurrentThread.ManagedThreadId;
            Drain();
            Lifecycle.Reset();
            Coroutines.Reset();
            SceneManagement.SceneManager.Reset();
            Time.Reset();
            Input.Reset();
            PlayerPrefs.Reset();
            Application.Reset();
            Resources.Reset();
            Debug.Reset();
            Debug.isDebugBuild = false;
            Screen.width = 1280;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            AudioListener.volume = 1f;
            AudioListener.pause = false;
            RenderSettings.skybox = null;
            lock (Exceptions) Exceptions.Clear();
        }
    }

    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            unscaledTime += dt;
            // Unity reads realtimeSinceStartup from the real clock. Here it moves only by the
            // simulated frame time, so it always equals unscaledTime and returns to zero on Reset.
            realtimeSinceStartup += dt;
            // There is no cap like Unity's Time.maximumDeltaTime, so a large frameTime passes
            // straight into deltaTime.
            deltaTime = dt * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            time = deltaTime = unscaledTime = unscaledDeltaTime = realtimeSinceStartup = 0;
            frameCount = 0;
            timeScale = 1f;
        }
    }
}
