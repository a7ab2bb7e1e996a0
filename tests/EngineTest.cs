using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine, a temporary data folder, empty save stores, and the host
/// example's scenes, started and driven as the host does.
/// </summary>
public abstract class EngineTest : IDisposable
{
    protected readonly string DataFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected EngineTest()
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable("GAME_DATA", DataFolder);
        Application.persistentDataPath = DataFolder;
        Directory.CreateDirectory(DataFolder);
        foreach (var store in new[] { "CloudData", "LocalData" })
            typeof(SaveLoad).GetField(store, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, new Dictionary<string, string>());
        MenuOnLoad.NextScreenToDisplay = MenuOnLoad_Screen.Main;
    }

    /// <summary>Starts the host example on a scene, as its command line does.</summary>
    protected static void Start(string scene) { Program.Start(scene); }

    /// <summary>Runs typed host commands.</summary>
    protected static void Run(params string[] commands) { foreach (var c in commands) Program.Execute(c); }

    protected static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

    public void Dispose()
    {
        Engine.Reset();
        Environment.SetEnvironmentVariable("GAME_DATA", null);
        if (Directory.Exists(DataFolder)) Directory.Delete(DataFolder, true);
    }
}
