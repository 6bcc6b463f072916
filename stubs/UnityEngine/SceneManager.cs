// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes by name (regardless of case); loading destroys what is not kept and raises sceneLoaded (the host builds the scene there).
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>The scenes of the build settings (the host's); a scene loaded by another case of its name keeps its own.</summary>
        public static string[] scenesInBuild = { };
        static Scene active;
        static (Scene scene, AsyncOperation op)? pending;

        /// <summary>Raised after a scene load, once the old scene's objects are gone.</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => pending = (Named(sceneName), null);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            pending = (Named(sceneName), op);
            return op;
        }

        static Scene Named(string name) => new Scene { name = scenesInBuild.FirstOrDefault(s => string.Equals(s, name, StringComparison.OrdinalIgnoreCase)) ?? name };

        internal static void Process()
        {
            if (pending == null) return;
            var (scene, op) = pending.Value;
            if (op != null)
            {
                op.progress = 0.9f;
                if (!op.allowSceneActivation) return;
            }
            pending = null;
            foreach (var g in GameObject.All.Where(g => g.transform.parent == null && !g.keepOnLoad))
                if (!g.destroyed) Lifecycle.DestroyNow(g);
            active = scene;
            try { sceneLoaded?.Invoke(scene, LoadSceneMode.Single); } catch (Exception e) { Lifecycle.Report(e); }
            op?.Complete();
        }

        internal static void Reset()
        {
            active = default;
            pending = null;
            sceneLoaded = null;
        }
    }
}
