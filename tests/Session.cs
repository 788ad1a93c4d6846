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

    /// <summary>A game started and taken from the menu into the site, past the intro dialogue.</summary>
    public static Session Site(int seed = 1)
    {
        Session game = new Session(seed);
        game.EnterSite();
        return game;
    }

    public void EnterSite()
    {
        Do("click Play", "key space 0.1");
        EndDialogue();
    }

    /// <summary>Clicks through the dialogue on screen until it closes.</summary>
    public void EndDialogue()
    {
        for (int i = 0; i < 40 && DialogueManager.Instance.IsVisible; i++)
        {
            Do("click Ground");
        }
        Xunit.Assert.False(DialogueManager.Instance.IsVisible);
    }

    public static string InputMap => GameObject.FindObjectOfType<UnityEngine.InputSystem.PlayerInput>().currentActionMap.name;

    public static string Text(string key) => LocalizationManager.Instance.GetLocalization(key);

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
