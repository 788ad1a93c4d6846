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
            if (output != "" && command != "look")
            {
                Xunit.Assert.Fail(command + ": " + output + "\n" + Shell.Execute("look"));
            }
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

    /// <summary>The answers that finish every pre-blast task but the road barriers.</summary>
    public static readonly string[] PreBlastAnswers =
    {
        "click FieldBarriers", "click Answer1", "click FieldGate", "click Answer1", "click Workers", "click Answer1",
        "click Berm", "click Answer1", "click Herd", "click Answer1", "drag Reindeer(Clone) Ground",
        "click PitExcavator", "click Answer1", "drag PitExcavator PitExit", "wait 20",
    };

    /// <summary>Every pre-blast task done and the first-half dialogue read: the blast button shows.</summary>
    public static Session ReadyToBlast(int seed = 1)
    {
        Session game = Site(seed);
        game.Do(PreBlastAnswers);
        game.Do("click RoadBarriers", "click Answer1");
        for (int i = 0; i < 60 && TaskManager.Instance.CurrentPhase == TaskPhase.PreBlast; i++)
        {
            game.Do("wait 1");
        }
        game.Do("wait 1");
        game.EndDialogue();
        return game;
    }

    /// <summary>The blast set off, the post-blast dialogue read and the view back over the site.</summary>
    public static Session AfterBlast(int seed = 1)
    {
        Session game = ReadyToBlast(seed);
        game.Do("click ExplodeButton", "wait 17");
        game.EndDialogue();
        game.Do("wait 3");
        return game;
    }

    /// <summary>Runs the commands, reads through any dialogue they open and returns the screen.</summary>
    public string Answer(params string[] commands)
    {
        Do(commands);
        EndDialogue();
        return Do();
    }

    /// <summary>The road cleared in its order: the collapsed stretch, rocks, boulders, sign, barriers.</summary>
    public void ClearRoad()
    {
        if (Task<CollapsedRoad>("CollapsedRoad") != null)
        {
            Answer("click CollapsedRoad", "click Answer1", "wait 12");
        }
        foreach (GameObject rock in Task<SmallRockRoadTask>("RoadRocks").TaskObjectList.ToArray())
        {
            if (rock.activeSelf)
            {
                Answer("click " + rock.name, "click Answer1");
            }
        }
        if (!Task<BouldersLargeTask>("LargeBoulders").CompletedCorrectly)
        {
            Answer("click LargeBoulders", "click Answer1", "wait 2");
        }
        Answer("click Sign", "click Answer1", "drag Sign SignSpot", "wait 3");
        Answer("click RoadBarriers", "click Answer2");
        Answer("click FieldGate", "click Answer2");
    }

    /// <summary>The task of the given type on the object of that name.</summary>
    public static T Task<T>(string name) where T : TaskObject
    {
        return Array.Find(GameObject.FindObjectsOfType<T>(), t => t.name == name);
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
