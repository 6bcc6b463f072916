// Shared set-up of the tests: a fresh engine stand-in and data folder per test, the server stand-in in-process.
using System;
using System.IO;
using GameServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test class here; xUnit builds a new instance for each test and disposes it
/// afterwards, so the constructor and Dispose bracket every single test.
/// </summary>
public abstract class GameTest : IDisposable
{
    /// <summary>
    /// A new folder name under the temp path for each instance, so saved data from one test is
    /// never read by the next.
    /// </summary>
    protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
    protected GameServerHost server;

    protected GameTest()
    {
        FrameLoop.Reset();
        Application.persistentDataPath = dataPath;
        // Cleared so tests run unsigned unless they set a player id; the device id "device-1"
        // later names the save subfolder.
        Environment.SetEnvironmentVariable("GPG_PLAYER_ID", null);
        Environment.SetEnvironmentVariable("GAME_DEVICE_ID", "device-1");
    }

    protected GameState StartServer()
    {
        server = GameServerHost.Start();
        // Set after Start so the game talks to this test's server instance.
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
        return server.State;
    }

    protected static bool RunUntil(Func<bool> condition, float seconds = 10f)
    {
        return FrameLoop.RunUntil(condition, seconds);
    }

    public virtual void Dispose()
    {
        FrameLoop.Reset();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", null);
        server?.Dispose();
        // An IOException is ignored, for example when the folder was never created.
        try { Directory.Delete(dataPath, true); } catch (IOException) { }
    }
}
