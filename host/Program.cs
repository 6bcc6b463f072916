// The start: plays Unity's part. Loads the first scene, builds each scene's objects when it loads, and runs the
// frame loop with the text screen (commands from standard input).
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        FrameLoop.realTime = true;
        SceneManager.sceneLoaded += (scene, mode) => Scenes.Build(scene.name);
        SceneManager.LoadScene("intro");
        FrameLoop.Step();
        TextScreen.RunLoop(Console.In, Console.Out);
    }
}
