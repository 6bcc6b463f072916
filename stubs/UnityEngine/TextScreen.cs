// Stand-in for the Unity engine (UnityEngine): the host's text screen — prints visible Texts/Buttons and runs typed commands in place of rendering and touch input.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class TextScreen
    {
        static readonly Dictionary<string, Func<string[], string>> commands = new Dictionary<string, Func<string[], string>>();

        public static void AddCommand(string name, Func<string[], string> handler) { commands[name] = handler; }

        static IEnumerable<GameObject> Roots => GameObject.All.Where(g => g.transform.parent == null && !g.isPrefab);

        static IEnumerable<GameObject> Tree(GameObject g)
        {
            yield return g;
            foreach (Transform child in g.transform) foreach (var x in Tree(child.gameObject)) yield return x;
        }

        static IEnumerable<GameObject> Children(Transform t) => t == null ? Roots : t.Cast<Transform>().Select(c => c.gameObject);

        // A name repeated among siblings gets "#n" from the second one on (Tile(Clone), Tile(Clone)#2, ...).
        public static string PathOf(GameObject g)
        {
            var t = g.transform;
            var before = Children(t.parent).TakeWhile(s => s != g).Count(s => s.name == g.name);
            var name = before == 0 ? g.name : g.name + "#" + (before + 1);
            return t.parent == null ? name : PathOf(t.parent.gameObject) + "/" + name;
        }

        static IEnumerable<GameObject> Named(Transform parent, string name)
        {
            var hash = name.LastIndexOf('#');
            if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out int n)) return Children(parent).Where(c => c.name == name);
            return Children(parent).Where(c => c.name == name.Substring(0, hash)).Skip(n - 1).Take(1);
        }

        // Path = names from the root joined by '/'; an active match wins over an inactive one.
        public static GameObject Find(string path)
        {
            var names = path.Trim('/').Split('/');
            var found = Named(null, names[0]);
            foreach (var name in names.Skip(1))
                found = found.SelectMany(g => Named(g.transform, name)).ToList();
            return found.OrderBy(g => g.activeInHierarchy ? 0 : 1).FirstOrDefault();
        }

        public static void Show(TextWriter output)
        {
            output.WriteLine("== " + SceneManagement.SceneManager.GetActiveScene().name + " ==");
            foreach (var g in Roots.SelectMany(Tree).Where(g => g.activeInHierarchy))
            {
                var text = g.GetComponent<Text>();
                if (text != null && text.enabled) output.WriteLine(PathOf(g) + ": " + text.text);
                var button = g.GetComponent<Button>();
                if (button != null && button.enabled) output.WriteLine("[" + (button.interactable ? "button" : "button, not interactable") + "] " + PathOf(g));
                var field = g.GetComponent<InputField>();
                if (field != null && field.enabled) output.WriteLine("[input] " + PathOf(g) + ": " + field.text);
                var slider = g.GetComponent<Slider>();
                if (slider != null && slider.enabled) output.WriteLine("[slider] " + PathOf(g) + ": " + slider.value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        static string Usable(string path, Selectable s, string kind)
        {
            if (s == null) return path + " has no " + kind;
            if (!s.gameObject.activeInHierarchy) return path + " is inactive";
            if (!s.enabled) return path + " is disabled";
            return s.interactable ? null : path + " is not interactable";
        }

        // Runs one command line and returns what it has to say ("" when nothing).
        public static string Execute(string commandLine)
        {
            var words = commandLine.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return "";
            var args = words.Skip(1).ToArray();
            switch (words[0])
            {
                case "show":
                    var screen = new StringWriter();
                    Show(screen);
                    return screen.ToString();
                case "click":
                    {
                        if (args.Length < 1) return "usage: click <path>";
                        var g = Find(args[0]);
                        if (g == null) return "no object " + args[0];
                        var button = g.GetComponent<Button>();
                        var why = Usable(args[0], button, "Button");
                        if (why != null) return why;
                        button.onClick.Invoke();
                        return "";
                    }
                case "type":
                    {
                        if (args.Length < 1) return "usage: type <path> <text>";
                        var g = Find(args[0]);
                        if (g == null) return "no object " + args[0];
                        var field = g.GetComponent<InputField>();
                        var why = Usable(args[0], field, "InputField");
                        if (why != null) return why;
                        field.text = string.Join(" ", args.Skip(1));
                        field.onEndEdit.Invoke(field.text);
                        return "";
                    }
                case "key":
                    if (args.Length < 1 || !Enum.TryParse(args[0], true, out KeyCode key)) return "unknown key";
                    Input.PressKey(key);
                    FrameLoop.Step();
                    return "";
                case "wait":
                    if (args.Length < 1 || !float.TryParse(args[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds)) return "usage: wait <seconds>";
                    FrameLoop.Run(seconds);
                    return "";
                case "quit":
                    Application.Quit();
                    return "";
                default:
                    return commands.TryGetValue(words[0], out var handler) ? handler(args) ?? "" : "unknown command " + words[0];
            }
        }

        // Reads commands until the game quits (Application.Quit) or input ends, stepping one frame after each.
        public static void RunLoop(TextReader input, TextWriter output)
        {
            string line;
            while (Application.QuitCount == 0 && (line = input.ReadLine()) != null)
            {
                FrameLoop.CatchUp();
                try
                {
                    var said = Execute(line);
                    if (said.Length > 0) output.WriteLine(said.TrimEnd());
                }
                catch (Exception e) { output.WriteLine("error: " + e.Message); }
                if (Application.QuitCount == 0) FrameLoop.Step();
            }
        }
    }
}
