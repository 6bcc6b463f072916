// Test helpers for the start: load the intro as the host does, drive it to the main menu, start again on the same device.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public static class Start
{
    /// <summary>Loads "intro" with the host's scene building, as Program.Main does, and runs its first frame.</summary>
    public static void Intro()
    {
        SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
        SceneManager.LoadScene("intro");
        FrameLoop.Step();
    }

    /// <summary>The game started again (a new process) on the same device and data folder.</summary>
    public static void Restart(string dataPath)
    {
        FrameLoop.Reset();
        Application.persistentDataPath = dataPath;
        Intro();
    }

    /// <summary>First start on a device account (server running): first nationality, <paramref name="nickname"/>, until the menu shows.</summary>
    public static void ToMainMenu(string nickname = "Rider")
    {
        Intro();
        Click("Intro/GooglePlayFailed/DeviceAccount");
        Until("Intro/Nationality");
        Click("Intro/Nationality/Confirm");
        Until("Intro/Nickname");
        Type("Intro/Nickname/Name", nickname);
        Click("Intro/Nickname/Confirm");
        Until("Menu/Content/MainMenu");
        Assert.Empty(FrameLoop.Exceptions);
    }

    /// <summary>A later start of a known device account: straight to the menu.</summary>
    public static void DeviceAccount()
    {
        Click("Intro/GooglePlayFailed/DeviceAccount");
        Until("Menu/Content/MainMenu");
        Assert.Empty(FrameLoop.Exceptions);
    }

    public static void Click(string path) => Assert.Equal("", TextScreen.Execute("click " + path));

    public static void Type(string path, string text) => Assert.Equal("", TextScreen.Execute("type " + path + " " + text));

    public static bool Shown(string path) => TextScreen.Find(path)?.activeInHierarchy == true;

    public static string Text(string path) => TextScreen.Find(path).GetComponent<Text>().text;

    /// <summary>Runs a text-screen command that must answer nothing (no error).</summary>
    public static void Do(string command) => Assert.Equal("", TextScreen.Execute(command));

    public static T Find<T>(string path) => TextScreen.Find(path).GetComponent<T>();

    /// <summary>Runs frames until the object is shown (fails the test after <paramref name="seconds"/> of game time).</summary>
    public static void Until(string path, float seconds = 10f) => Assert.True(FrameLoop.RunUntil(() => Shown(path), seconds), path + " not shown");

    public static void Until(Func<bool> condition, float seconds = 10f) => Assert.True(FrameLoop.RunUntil(condition, seconds));
}
