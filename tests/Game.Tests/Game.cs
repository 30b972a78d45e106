using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the program as the host does, in a folder of its own for PlayerPrefs and the save, and
/// types commands into it.
/// </summary>
public static class Game
{
    public static string Folder;

    public static void Start(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, bool keepData = false, float seconds = 3)
    {
        Engine.Reset();
        // The same draws every run: the galaxy, the adventures and their order.
        UnityEngine.Random.seed = 1;
        foreach (FieldInfo pool in typeof(AdventureReader).GetFields(BindingFlags.NonPublic | BindingFlags.Static).Where(f => f.FieldType == typeof(List<int>)))
        {
            ((List<int>)pool.GetValue(null)).Clear();
        }
        if (!keepData)
        {
            Folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
        }
        Engine.DataFolder = Folder;
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Folder);
        Engine.Platform = platform;
        Engine.QuitRequested = false;
        typeof(SteamManager).GetField("s_EverInialized", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Scenes.Start();
        Engine.Run(seconds);
    }

    /// <summary>
    /// Types the commands one by one; a command the program refuses fails the test.
    /// </summary>
    public static void Type(params string[] commands)
    {
        foreach (string command in commands)
        {
            Assert.True(Program.Execute(command), command);
        }
    }

    public static string Screen => Controls.Print();

    /// <summary>
    /// A quick game from the main menu, run until the galaxy is built.
    /// </summary>
    public static void QuickGame(RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
    {
        Start(platform);
        Type("press QuickGame", "wait 3");
    }
}
