// The scenes, built in code as the scene files would hold them: objects, components and the fields the Inspector sets.
// Each scene's roots are built inactive and activated at the end, so Awake runs after the fields are set, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static partial class Scenes
{
    static readonly List<GameObject> roots = new List<GameObject>();

    /// <summary>The build settings' scene names, known to the engine from the first scene's build on.</summary>
    static Scenes() => SceneManager.scenesInBuild = new[] { "intro", "mainMenu", "customizer" }.Concat(GameData.Tracks.tracks.Select(t => t.scene)).ToArray();

    public static void Build(string scene)
    {
        if (scene == "intro") Intro();
        else if (scene == "mainMenu") MainMenu();
        else if (scene == "customizer") Customizer();
        else if (scene.StartsWith("track-")) Track(scene);
        foreach (var root in roots) root.SetActive(true);
        roots.Clear();
    }

    static partial void Intro();
    static partial void MainMenu();
    static partial void Customizer();
    static partial void Track(string scene);

    /// <summary>A scene root, activated when the scene is built.</summary>
    public static GameObject Root(string name)
    {
        var root = new GameObject(name, typeof(RectTransform));
        root.SetActive(false);
        roots.Add(root);
        return root;
    }

    public static GameObject Child(GameObject parent, string name, bool active = true)
    {
        var child = new GameObject(name, typeof(RectTransform));
        child.transform.SetParent(parent.transform, false);
        child.SetActive(active);
        return child;
    }

    public static T Add<T>(GameObject parent, string name, bool active = true) where T : Component
    {
        return Child(parent, name, active).AddComponent<T>();
    }

    public static Text Label(GameObject parent, string name, string text = "")
    {
        var label = Add<Text>(parent, name);
        label.text = text;
        return label;
    }

    /// <summary>A button whose click the Inspector wires to <paramref name="onClick"/> (a persistent listener).</summary>
    public static Button Button(GameObject parent, string name, UnityAction onClick = null)
    {
        var button = Add<Button>(parent, name);
        button.gameObject.AddComponent<Image>();
        if (onClick != null) button.onClick.AddPersistentListener(onClick);
        return button;
    }
}
