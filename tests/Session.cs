using System;
using System.IO;
using UnityEngine;

/// <summary>A game started from the README's start, driven by typed commands.</summary>
public class Session
{
    public readonly string Data;
    public Shell Shell;

    public Session(int seed = 1, string data = null)
    {
        Data = data ?? Path.Combine(Path.GetTempPath(), "blast-tests", Guid.NewGuid().ToString("N"));
        Shell = Shell.Start(seed, Data);
    }

    /// <summary>Runs the commands and returns what the screen shows after them.</summary>
    public string Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            string output = Shell.Execute(command);
            Xunit.Assert.True(output == "" || command == "look", command + ": " + output);
        }
        return Shell.Execute("look");
    }

    /// <summary>A new start of the game on the same saved settings.</summary>
    public Session Restart()
    {
        return new Session(1, Data);
    }

    public static T Find<T>(string name) where T : Component
    {
        return GameObject.FindObjectsOfType<T>() is T[] all ? Array.Find(all, c => c.name == name) : null;
    }
}
