using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using StubServer;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test gets clean PlayerPrefs in its own data folder and a fresh scene built by the example's
/// SceneBuilder; the leaderboard stand-in runs on a free loopback port when a test asks for it.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    protected LeaderboardServer Leaderboard;
    protected readonly List<string> Log = new List<string>();

    protected GameTest()
    {
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        PlayerPrefs.DeleteAll();
        GameData.Game.Stages = null;
        Battle.Type = GameType.Bliz;
        Battle.Level = null;
        LevelData.Selected = null;
        GameData.Tournament.WinnerId = "";
        // Engine keeps the help video's break in a static, which a new process would start at 0.
        typeof(Engine).GetField("_nextVideo", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0f);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        UnityEngine.Random.InitState(1);
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string condition, string stackTrace, LogType type)
    {
        Log.Add(type + ": " + condition);
    }

    /// <summary>
    /// Builds the scene and runs its first second, against the leaderboard stand-in if asked.
    /// </summary>
    protected void StartGame(bool withServer = false)
    {
        if (withServer && Leaderboard == null)
            Leaderboard = LeaderboardServer.Start();
        SceneBuilder.Build(Leaderboard == null ? null : Leaderboard.Url);
        SceneBuilder.Run(1);
    }

    /// <summary>
    /// Runs frames until the condition holds or the seconds are up, with a short pause between
    /// frames so that the leaderboard's answers can come in.
    /// </summary>
    protected static bool RunUntil(Func<bool> condition, float seconds = 5)
    {
        for (float t = 0; t < seconds; t += SceneBuilder.FrameTime)
        {
            if (condition())
                return true;
            Host.RunFrame(SceneBuilder.FrameTime);
            System.Threading.Thread.Sleep(5);
        }
        return condition();
    }

    public void Dispose()
    {
        Host.Reset();
        Application.logMessageReceived -= OnLog;
        if (Leaderboard != null)
            Leaderboard.Stop();
        Directory.Delete(DataPath, true);
    }
}
