/*
 * Checks the site's shared interface through Session: the intro dialogue typing out, moving,
 * zooming and turning the view, task outlines and popups, the handles that show answer history,
 * the timed hint, and the menus. Most asserts read the screen text Do returns. Values the screen
 * does not show are read from private fields through reflection. One test adds a task object of
 * its own to the scene while the game runs.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class SiteTests
{
    /// <summary>
    /// Found anew on each access, so it follows the PlayerMovement in the scene that is loaded now.
    /// </summary>
    private static Transform Player => GameObject.FindObjectOfType<PlayerMovement>().transform;

    [Fact]
    public void TheIntroDialogueTypesOutAndClicksCompleteAndAdvanceIt()
    {
        Session game = new Session();
        // Half a second in, the first line must not be fully shown. Clicking a UI button leaves it
        // unchanged, while a click on Ground shows the whole line.
        string screen = game.Do("click Play", "key space 0.1", "wait 0.5");
        Assert.Contains("SpeakerName: \"Roosa Ruuti\"", screen);
        Assert.Contains("RoosaNormal: image", screen);
        Assert.Equal("Dialogue", Session.InputMap);
        string first = Session.Text("_intro1a");
        Assert.DoesNotContain(first, screen);

        Assert.DoesNotContain(first, game.Do("click RtvhButton"));
        Assert.Contains("DialogueText: \"" + first + "\"", game.Do("click Ground"));

        screen = game.Do("click Ground", "wait 0.5");
        Assert.Contains("RoosaExcited: image", screen);
        // The arguments make the text on screen the expected prefix of the full line, so the next
        // line must be partly typed out, not complete.
        Assert.StartsWith(Regex.Match(screen, "DialogueText: \"(.*)\"").Groups[1].Value, Session.Text("_intro1b"));

        // Two clicks complete the line and advance it to the second speaker.
        screen = game.Do("click Ground", "click Ground", "wait 2");
        Assert.Contains("SpeakerName: \"Topi Teräsvilla\"", screen);
        Assert.Contains("TopiNormal: image", screen);

        game.EndDialogue();
        // Once the dialogue ends, input returns to the Player map and movement is enabled.
        Assert.Equal("Player", Session.InputMap);
        Assert.True(GameObject.FindObjectOfType<PlayerMovement>().enabled);
    }

    [Fact]
    public void KeysScreenEdgesAndTheWheelMoveTheViewWithinTheSite()
    {
        Session game = Session.Site();
        Vector3 start = Player.position;
        // Holding W for 1 second must move the view more than 10 units forward in z.
        game.Do("key w 1");
        Assert.True(Player.position.z > start.z + 10, "W moves the view forward");

        start = Player.position;
        // Resting the pointer on the build button for 1 second must move the view more than 5
        // units left in x.
        game.Do("move BuildButton", "wait 1", "move Ground");
        Assert.True(Player.position.x < start.x - 5, "the left edge moves the view left");

        PlayerMovement movement = GameObject.FindObjectOfType<PlayerMovement>();
        float distance = movement.Distance;
        // Scrolling 5 must shorten Distance, and scrolling 100 must leave it at exactly 10.
        game.Do("scroll 5");
        Assert.True(movement.Distance < distance);
        game.Do("scroll 100");
        Assert.Equal(10f, movement.Distance);

        start = Player.position;
        // Resting on the menu button with shift held for 6 seconds must take x past 990 without
        // exceeding 1000.
        game.Do("move MenuButton", "key shift 6");
        Assert.True(Player.position.x > 990 && Player.position.x <= 1000, "shift sprints up to the site's edge");
    }

    private static object Field(Object target, string name)
    {
        // GetField returns null for a name it cannot find, so a renamed field fails here with a
        // NullReferenceException rather than a failed assert.
        return target.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(target);
    }

    [Fact]
    public void TheMiddleButtonTurnsTheViewWithinThePitchLimitsAtTheSavedSensitivity()
    {
        Session game = new Session();
        game.Do("click Settings", "set MouseSensitivity 2.5", "click CloseSettings");
        game.EnterSite();
        PlayerMovement movement = GameObject.FindObjectOfType<PlayerMovement>();
        // A sensitivity set before entering the site must still be 2.5 on the site's
        // PlayerMovement.
        Assert.Equal(2.5f, (float)Field(movement, "_mouseSensitivity"));

        // A middle drag from Ground to the menu button must give a pitch of 15 degrees, and a drag
        // to the build button must give 89.9, both to two decimal places.
        game.Do("drag Ground MenuButton middle");
        Assert.Equal(15f, ((Quaternion)Field(movement, "_cameraDirection")).eulerAngles.x, 2);
        game.Do("drag MenuButton BuildButton middle");
        Assert.Equal(89.9f, ((Quaternion)Field(movement, "_cameraDirection")).eulerAngles.x, 2);

        // Q held turns the view as the middle button does.
        string Yaw(string screen) => Regex.Match(screen, @"World: seen from .*, yaw ([\d.]+)").Groups[1].Value;
        // The local Yaw reads the digits after "yaw" in the world line. A drag with Q held must
        // change that value.
        string yaw = Yaw(game.Do());
        Assert.NotEqual(yaw, Yaw(game.Do("drag Ground MenuButton q")));
    }

    [Fact]
    public void HoveringOutlinesATaskAndClickingOpensItsPopupWithTheMarksOfEarlierAnswers()
    {
        Session game = Session.Site();
        // Hover outline colour. A click gives the different colour 1.00, 0.71, 0.16, and the popup
        // lists two lettered answers and no third.
        Assert.Matches(@"FieldBarriers \(.*outline RGBA\(1\.00, 0\.50, 0\.17", game.Do("move FieldBarriers"));

        string screen = game.Do("click FieldBarriers");
        Assert.Matches(@"FieldBarriers \(.*outline RGBA\(1\.00, 0\.71, 0\.16", screen);
        Assert.Contains("TaskName: \"Peltotien puomit\"", screen);
        // Carriage returns are removed so the "\n"-joined expectation matches whatever line ending
        // the screen uses.
        Assert.Contains("Answer1Letter: \"A\"\n  Answer1Text: \"Sulje puomit\"", screen.Replace("\r", ""));
        Assert.Contains("Answer2Letter: \"B\"\n  Answer2Text: \"Jätä puomit auki\"", screen.Replace("\r", ""));
        Assert.DoesNotContain("Answer3", screen);

        // B is wrong and shows the cross on row 2, and a right click on Ground closes the popup.
        Assert.Contains("CrossMark2: image", game.Do("click B"));
        Assert.DoesNotContain("TaskPopupContainer", game.Do("rclick Ground"));

        // A task whose child carries no outline gets one made for it.
        GameObject pile = Build.Box("StonePile", MainScene.Centre + new Vector3(0, 1, -20), new Vector3(4, 2, 4), 10);
        MainScene.Prop("PileStone", pile.transform.position, pile.transform);
        TaskObject pileTask = pile.AddComponent<TaskObject>();
        pile.AddComponent<TaskController>().Set("taskObjects", new System.Collections.Generic.List<TaskObject> { pileTask });
        // The added box must show the hover outline colour after a 0.1-second wait.
        Assert.Matches(@"StonePile \(.*outline RGBA\(1\.00, 0\.50, 0\.17", game.Do("wait 0.1", "move StonePile"));
        game.Do("move Ground");

        // Reopening the task keeps the cross from the earlier B answer.
        Assert.Contains("CrossMark2: image", game.Do("click FieldBarriers"));
        Assert.DoesNotContain("TaskPopupContainer", game.Do("click Ground"));

        TurvavalliTask berm = Session.Task<TurvavalliTask>("Berm");
        screen = game.Do("click Berm");
        for (int i = 0; i < 3; i++)
        {
            // buttonOrder[i] is the zero-based row showing the i-th letter. With {2, 0, 1},
            // Answer3 shows A, Answer1 shows B and Answer2 shows C.
            Assert.Contains($"Answer{berm.buttonOrder[i] + 1}Letter: \"{"ABC"[i]}\"", screen);
        }
    }

    [Fact]
    public void AnAnswerColoursTheTasksHandleAndTheHandleShowsItsAnswersAndHistory()
    {
        Session game = Session.Site();
        Animator handle = Session.Find<Animator>("Handle(Clone)");
        game.Do("click FieldBarriers", "click B");
        // A wrong answer fires the handle's Disabled trigger, and a later right answer fires
        // Pressed.
        Assert.Equal("Disabled", handle.LastTrigger);

        // Hovering the handle lists the task's answers, marks row 2 as not ok, and gives B as the
        // history. Moving away hides the panel.
        string screen = game.Do("move Ground", "move Handle(Clone)");
        Assert.Contains("TaskProgressName: \"Peltotien puomit\"", screen);
        Assert.Contains("ProgressRow1Text: \"Sulje puomit\"", screen);
        Assert.Contains("ProgressRow2Text: \"Jätä puomit auki\"", screen);
        Assert.Contains("ProgressRow2NotOk: image", screen);
        Assert.DoesNotContain("ProgressRow1Ok", screen);
        Assert.DoesNotContain("ProgressRow3NotOk", screen);
        Assert.Contains("HistoryLetter: \"B\"", screen);
        Assert.DoesNotContain("TaskProgressPanel", game.Do("move Ground"));

        screen = game.Do("click FieldBarriers", "click A", "wait 3");
        Assert.Equal("Pressed", handle.LastTrigger);
        Assert.Contains("ProgressFill: image fill 0.07", screen);

        // A shuffled three-answer task: the history names the row the popup lettered.
        string letter = Regex.Match(game.Do("click Berm"), "Answer3Letter: \"(.)\"").Groups[1].Value;
        // The letter shown on row 3 is mapped back by "ABC".IndexOf, so a B there expects
        // ProgressRow2NotOk. The berm's handle is the second clone, addressed with #2.
        screen = game.Do("click Answer3", "move Ground", "move Handle(Clone)#2");
        Assert.Contains("HistoryLetter: \"" + letter + "\"", screen);
        Assert.Contains($"ProgressRow{"ABC".IndexOf(letter) + 1}NotOk: image", screen);
    }

    [Fact]
    public void AfterThirtySecondsTheOpenTasksHintShowsAndTheSideButtonsShowItAgain()
    {
        Session game = Session.Site();
        // No hint at 29 seconds. By 30.5 seconds the panel shows the selected task's hint, and
        // that task must not be a bluff.
        Assert.DoesNotContain("SmallTextPanel", game.Do("wait 29"));
        string screen = game.Do("wait 1.5");
        string hint = "SmallText: \"" + HintSystem.Instance.SelectedTask.TaskHint + "\"";
        Assert.False(HintSystem.Instance.SelectedTask.BluffObject);
        Assert.Contains(hint, screen);
        // Shown again before its time is up, the hint stays its full time from then.
        Assert.Contains(hint, game.Do("wait 10", "click TvButton", "wait 8"));
        // Timeline: shown at 30.5 seconds, shown again by the TV button at 40.5, still there at
        // 48.5, gone by 56.5. The TV button then shows it once more.
        Assert.DoesNotContain(hint, game.Do("wait 8"));
        Assert.Contains(hint, game.Do("click TvButton"));

        // Answering a task hides the hint panel.
        Assert.DoesNotContain("SmallTextPanel", game.Do("click FieldBarriers", "click A"));

        // Waiting at the blast button there is no task to hint.
        screen = Session.ReadyToBlast().Do("wait 31");
        // Waiting 31 seconds at the blast button must show no hint panel and no exception text.
        Assert.DoesNotContain("SmallTextPanel", screen);
        Assert.DoesNotContain("Exception", screen);
    }

    [Fact]
    public void TheMenusOpenOneAtATimeAndSwitchTheInput()
    {
        Session game = new Session();
        // During the intro the wiki menu opens and closes. Later, the in-game menu switches input
        // to the Explosion map and keeps the wiki menu from opening, and resuming brings back the
        // Player map.
        game.Do("click Play", "key space 0.1", "wait 1");
        Assert.Contains("WikiMenuPanel", game.Do("click WikiButton"));
        Assert.DoesNotContain("WikiMenuPanel", game.Do("click CloseWikiMenu"));
        game.EndDialogue();
        Assert.Contains("IngameMenuPanel", game.Do("click MenuButton"));
        Assert.Equal("Explosion", Session.InputMap);
        Assert.DoesNotContain("WikiMenuPanel", game.Do("click WikiButton"));
        Assert.DoesNotContain("IngameMenuPanel", game.Do("click ResumeGame"));
        Assert.Equal("Player", Session.InputMap);

        Assert.Contains("WikiMenuPanel", game.Do("click WikiButton"));
        // While the wiki menu is open, the in-game menu does not open.
        Assert.DoesNotContain("IngameMenuPanel", game.Do("click MenuButton"));
        Assert.Contains("WikiTitle1", game.Do("click OpenWiki"));
        game.Do("click WikiTopic3");
        // Topic 3 scrolls the wiki content to an anchored y of 1000.
        Assert.Equal(1000f, ((RectTransform)Session.Find<Transform>("WikiContent")).anchoredPosition.y);
        Assert.DoesNotContain("WikiContainer", game.Do("click CloseWiki"));
        Assert.Contains("InstructionsText", game.Do("click OpenInstructions"));
        Assert.DoesNotContain("InstructionsText", game.Do("click CloseInstructions"));
        Assert.DoesNotContain("WikiMenuPanel", game.Do("click CloseWikiMenu"));
        Assert.Equal("Player", Session.InputMap);

        // Return to menu must load the MainMenu scene.
        game.Do("click MenuButton", "click ReturnToMenu");
        Assert.Equal("MainMenu", Host.ActiveScene);
    }
}
