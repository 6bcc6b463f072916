// Stand-in for the Unity engine (UnityEngine): Resources from files under <app folder>/Resources (TextAsset, ScriptableObject from .json, blank art placeholders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => Encoding.UTF8.GetString(data);
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>Stand-in only: the folder assets are read from.</summary>
        public static string root = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        static readonly string[] textExt = { ".txt" };
        static readonly string[] imageExt = { ".png" };

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (cache.TryGetValue((path, systemTypeInstance), out var hit) && hit) return hit;
            var o = Make(path, systemTypeInstance);
            if (o != null) { o.name = Path.GetFileName(path); cache[(path, systemTypeInstance)] = o; }
            return o;
        }

        static Object Make(string path, Type type)
        {
            var full = Path.Combine(root, path.Replace('/', Path.DirectorySeparatorChar));
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var files = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").Where(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(full)).ToArray();
            string Ext(string[] exts) => files.FirstOrDefault(f => exts.Contains(Path.GetExtension(f).ToLowerInvariant()));
            if (files.Length == 0) return null;
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                var json = files.FirstOrDefault(f => f.EndsWith(".json", StringComparison.OrdinalIgnoreCase));
                if (json == null) return null;
                var so = ScriptableObject.CreateInstance(type);
                JsonUtility.FromJsonOverwrite(File.ReadAllText(json), so);
                return so;
            }
            if (type == typeof(Object))
                type = Ext(textExt) != null ? typeof(TextAsset) : Ext(imageExt) != null ? typeof(Texture2D) : typeof(Object);
            if (type == typeof(TextAsset)) { var t = Ext(textExt); return t == null ? null : new TextAsset(File.ReadAllBytes(t)); }
            // Gives a blank 4×4 texture whatever the file holds, even when no image file exists.
            // Unity loads the image at its own size.
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(4, 4);
            if (type == typeof(Sprite)) return new Sprite();
            if (type == typeof(Material)) return new Material((Shader)null);
            // GameObject and Component loads give null here, while Unity loads a prefab as a
            // GameObject.
            if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            return (Object)Activator.CreateInstance(type, true);
        }

        public static ResourceRequest LoadAsync(string path)
        {
            var r = new ResourceRequest { asset = Load(path, typeof(Object)) };
            r.Complete();
            return r;
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.live.Values.OfType<T>().Where(o => o).ToArray();

        /// <summary>
        /// Unloads nothing and is complete at once. Unity frees assets that nothing references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static void Reset() => cache.Clear();
    }
}
