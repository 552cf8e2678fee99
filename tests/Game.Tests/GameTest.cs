using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the player does, in a save folder of its own, and keeps the errors and
/// exceptions that the game logs.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly List<string> errors = new List<string>();
    protected readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    protected GameTest()
    {
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string text, string trace, LogType type)
    {
        if (type == LogType.Error || type == LogType.Exception)
            errors.Add(text + "\n" + trace);
    }

    /// <summary>
    /// A fresh start: from the publisher logo, or at a level as the editor plays one scene.
    /// </summary>
    protected void Start(string level = null)
    {
        errors.Clear();
        Player.Start(dataDir, level);
    }

    /// <summary>
    /// Player script commands: wait N, move X Y, click X Y, click NAME, key KEYCODE, type TEXT.
    /// </summary>
    protected void Run(params string[] commands)
    {
        foreach (string command in commands)
            Player.Run(command);
    }

    /// <summary>
    /// A tool coming into the inventory, as the game adds it.
    /// </summary>
    protected Tool Give(string tool)
    {
        Tool given = Tools.Add(tool);
        InventoryPanel.Reload();
        Run("wait 2");
        return given;
    }

    /// <summary>
    /// The tool taken from its slot, clicked by name.
    /// </summary>
    protected void Take(string tool)
    {
        Run("click " + InventoryPanel.instance.slots.Find(s => s.tool != null && s.tool.name == tool).name);
    }

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Engine.Reset();
        try { Directory.Delete(dataDir, true); } catch (IOException) { }
    }
}
