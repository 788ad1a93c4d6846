/*
 * Drives whole rounds through Session, whose Do runs typed commands and returns the screen as
 * text, to check the half of a round after the blast. Covered are the blast itself, the order in
 * which post-blast tasks are accepted, each task's answers under two seeds, the cars held at the
 * road, and the score screen that ends the round. Each test builds its own game from a Session
 * factory. It then asserts on the returned screen text and on scene components and singletons
 * found by name. Scores are captured before an action and compared after it.
 */
using UnityEngine;
using Xunit;

public class PostBlastTests
{
    /// <summary>
    /// Read from ScoreManager on every access, so a local copy taken earlier is a snapshot that
    /// later reads can be compared with.
    /// </summary>
    private static int Score => ScoreManager.Instance.Score;

    [Fact]
    public void TheBlastWarnsSetsOffTheChargesThrowsTheSignAndStartsThePostBlastPhase()
    {
        // ReadyToBlast finishes every pre-blast task and reads the first-half dialogue, so the
        // blast button must already be showing with its selected animation.
        Session game = Session.ReadyToBlast();
        Assert.Contains("ExplodeButton: button, animator Selected", game.Do());
        // The sign's position is taken before the blast so that the throw can later be measured as
        // a move of more than 2 units.
        Transform sign = Session.Task<SignsTask>("Sign").transform;
        Vector3 signAt = sign.position;
        BlastEffect blast = Session.Find<BlastEffect>("BlastEffect");

        // At 1.6 seconds after the click, no charge clone may be on screen yet, while the warning
        // sound plays and input has moved to the Explosion map.
        string screen = game.Do("click ExplodeButton", "wait 1.6");
        Assert.DoesNotContain("Charge(Clone)", screen);
        Assert.Contains("BlastEffect: sound Warning", screen);
        Assert.Equal("Explosion", Session.InputMap);

        // The two waits put this check 11.54 seconds after the click. There, one to five of the
        // effect's children must be active, and more must be active 0.02 seconds later, so the
        // charges turn on one at a time.
        game.Do("wait 9.94");
        int charges = Charges(blast);
        Assert.InRange(charges, 1, 5);
        game.Do("wait 0.02");
        Assert.True(Charges(blast) > charges, "the charges go off one by one");
        // Camera within 20 units and player within 5 units of the blast centre.
        Assert.True(Vector3.Distance(Camera.main.transform.position, blast.centerPos) < 20, "the camera shakes at the blast");
        Assert.True(Vector3.Distance(GameObject.FindObjectOfType<PlayerMovement>().transform.position, blast.centerPos) < 5);

        // About 18.5 seconds after the click, the phase must be PostBlast, the pit excavator must
        // sit at a fixed position, and the dialogue must show the road-check hint.
        screen = game.Do("wait 7");
        Assert.Equal(TaskPhase.PostBlast, TaskManager.Instance.CurrentPhase);
        Assert.True(Vector3.Distance(sign.position, signAt) > 2, "the blast throws the sign");
        Assert.Equal(new Vector3(515, 1.5f, 490), Session.Task<ExcavatorPitTask>("PitExcavator").transform.position);
        Assert.Contains("SpeakerName: \"Topi Teräsvilla\"", screen);
        Assert.Contains("SmallText: \"" + Session.Text("_checkRoad") + "\"", screen);
    }

    /// <summary>
    /// Counts the effect's direct children by their own active flag. activeSelf ignores the
    /// parents, so with three of five children switched on it returns 3.
    /// </summary>
    private static int Charges(BlastEffect blast)
    {
        int active = 0;
        foreach (Transform charge in blast.transform)
        {
            active += charge.gameObject.activeSelf ? 1 : 0;
        }
        return active;
    }

    [Fact]
    public void TasksOutOfTurnAreRefusedTheRoadFirstThenThePit()
    {
        Session game = Session.AfterBlast();
        // Boulders clicked before the collapsed road must bring up that road's order text and
        // leave no task selected.
        string screen = game.Do("click LargeBoulders", "wait 3");
        Assert.Contains("DialogueText: \"" + Session.Text("_orderCollapsedRoad") + "\"", screen);
        Assert.Null(TaskManager.Instance.SelectedTaskObject);
        game.EndDialogue();

        // After ClearRoad the big rocks come next: topsoil is refused with the big-rocks order,
        // and big rocks done right bring the start of the next hint.
        game.ClearRoad();
        Assert.Contains(Session.Text("_orderBigRocks"), game.Do("click Topsoil", "wait 3"));
        game.EndDialogue();
        screen = game.Do("click BigRocks", "click Answer1", "drag Boulder(Clone) RockPile", "wait 3");
        Assert.True(Session.Task<BigrocksPostblast>("BigRocks").CompletedCorrectly);
        Assert.Contains(Session.Text("_checkRest").Substring(0, 8), screen);
        game.EndDialogue();

        // The ditch is still out of turn, so clicking it opens no popup. The far excavator opens
        // its popup, and only after it and the topsoil are answered does the ditch open.
        Assert.DoesNotContain("TaskPopupContainer", game.Do("click Ditch"));
        Assert.Contains("TaskName: \"" + Session.Text("_excavatorAfterName") + "\"", game.Do("click FarExcavator"));
        screen = game.Answer("click Answer1", "wait 1", "click Topsoil", "click Answer1");
        Assert.Contains("TaskName: \"" + Session.Text("_ditchName") + "\"", game.Answer("click Ditch"));
    }

    [Theory]
    [InlineData(1)]
    [InlineData(4)]
    public void EachPostBlastTaskAnswersAsItsCodeSaysBothWaysOfTheDraw(int seed)
    {
        // Seeds 1 and 4 are the two draws. The check after the loop expects Containers to be a
        // bluff under seed 1 and not under seed 4.
        Session game = Session.AfterBlast(seed);
        int score = Score;
        Assert.False(Session.Find<Transform>("CollapsedRoad") == null);
        game.Answer("click CollapsedRoad", "click Answer1", "wait 12");
        Assert.Null(Session.Find<Transform>("CollapsedRoad"));

        SmallRockRoadTask rocks = Session.Task<SmallRockRoadTask>("RoadRocks");
        // Copied to an array so the loop keeps its own list. The task must stay not done until the
        // last rock is answered, and each answered rock must be deactivated.
        GameObject[] onRoad = rocks.TaskObjectList.ToArray();
        for (int i = 0; i < onRoad.Length; i++)
        {
            Assert.False(rocks.CompletedCorrectly);
            game.Answer("click " + onRoad[i].name, "click Answer1");
            Assert.False(onRoad[i].activeSelf);
        }
        Assert.True(rocks.CompletedCorrectly);

        Transform boulder = Session.Find<Transform>("LargeBoulder1");
        game.Answer("click LargeBoulders", "click Answer1", "wait 2");
        // The boulder must end more than 8 units past MainScene.Road in z, and the boulders must
        // add exactly 30 points.
        Assert.True(boulder.position.z > MainScene.Road + 8, "the boulders are pushed off the road");
        Assert.Equal(score + 30, Score);

        game.ClearRoad();
        game.Answer("click BigRocks", "click Answer1", "drag Boulder(Clone) RockPile", "wait 3");
        foreach (string name in new[] { "Containers", "FarExcavator", "Topsoil" })
        {
            // Containers also names a pre-blast task, so the phase filter picks the post-blast
            // object.
            TaskObject task = System.Array.Find(GameObject.FindObjectsOfType<TaskObject>(), t => t.name == name && t._taskPhase == TaskPhase.PostBlast);
            score = Score;
            // A bluff's right answer, the first one given, is to leave it be.
            string screen = game.Do("click " + name, task.BluffObject ? "click Answer2" : "click Answer1", "wait 4");
            // Either way, the right first answer is worth 10 points.
            Assert.Equal(score + 10, Score);
            if (task.BluffObject)
            {
                Assert.Contains("CheckMark2", screen);
                // For a bluff, acting on it afterwards with Answer1 must show that task's second
                // wrong text and leave the score at +10. For Containers, the key built is
                // _containersAfterWrong2.
                screen = game.Do("click Ground", "click " + name, "click Answer1", "wait 4");
                Assert.Contains("DialogueText: \"" + Session.Text("_" + (name == "FarExcavator" ? "excavatorAfter" : name == "Containers" ? "containersAfter" : "topsoil") + "Wrong2") + "\"", screen);
                Assert.Equal(score + 10, Score);
            }
            else
            {
                Assert.True(task.CompletedCorrectly);
            }
            game.EndDialogue();
        }
        Assert.True(System.Array.Find(GameObject.FindObjectsOfType<TaskObject>(), t => t.name == "Containers" && t._taskPhase == TaskPhase.PostBlast).BluffObject == (seed == 1));

        DitchTask ditch = Session.Task<DitchTask>("Ditch");
        // Answer1 with DitchThree is wrong and leaves the ditch not done. Answer3 with DitchTen
        // completes it within 14 seconds and leaves DitchDug on screen.
        Assert.Contains("DialogueText: \"" + Session.Text("_ditchWrong1") + "\"", game.Do("click Ditch", "click Answer1", "click DitchThree", "wait 1.5"));
        game.EndDialogue();
        Assert.False(ditch.CompletedCorrectly);
        game.Answer("click Ditch", "click Answer3", "click DitchTen", "wait 14");
        Assert.True(ditch.CompletedCorrectly);
        Assert.Contains("DitchDug", game.Do());
    }

    [Fact]
    public void HeldCarsHonkAndCostPointsUntilTheRoadIsOpened()
    {
        Session game = Session.AfterBlast();
        int score = Score;
        bool honked = false;
        // Sixty 2-second waits cover two minutes of held traffic. honked latches once any single
        // screen shows both the horn and the anger particles.
        for (int i = 0; i < 60; i++)
        {
            string screen = game.Do("wait 2");
            honked |= screen.Contains("CarHorn: sound Horn") && screen.Contains("CarAnger: particles");
        }
        Assert.True(honked, "a held car honks");
        // Holding the cars for those two minutes must cost between 5 and 10 points.
        Assert.InRange(score - Score, 5, 10);

        game.ClearRoad();
        int opened = Score;
        // On the open road no car stops for the one ahead; they stop only at the road's ends.
        BarrierPostblastTask barriers = Session.Task<BarrierPostblastTask>("RoadBarriers");
        // 600 steps of 0.1 seconds watch one minute. A car with its agent disabled and x between
        // 200 and 800 would be stopped on the open road.
        for (int step = 0; step < 600; step++)
        {
            game.Do("wait 0.1");
            Assert.DoesNotContain(barriers.Vehicles, car => !car.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled && Mathf.Abs(car.transform.position.x - 500) < 300);
        }
        // Once the road is open, the score must not change and the barrier task counts as done.
        Assert.Equal(opened, Score);
        Assert.True(barriers.CompletedCorrectly);
    }

    [Fact]
    public void TheLastTaskEndsTheRoundWithTheScoreScreenThenRestartOrMenu()
    {
        Session game = Session.AfterBlast();
        game.ClearRoad();
        game.Answer("click BigRocks", "click Answer1", "drag Boulder(Clone) RockPile", "wait 3");
        game.Answer("click FarExcavator", "click Answer1", "wait 1");
        game.Answer("click Topsoil", "click Answer1", "wait 1");
        // The ditch is answered last, after every other post-blast task is done right, and must
        // bring the second-half end dialogue.
        string screen = game.Do("click Ditch", "click Answer3", "click DitchTen", "wait 14");
        Assert.Contains("DialogueText: \"" + Session.Text("_secondHalfEnd") + "\"", screen);
        // Answer waits 5 seconds and reads that dialogue through. Four more seconds must bring the
        // Completed phase and the score screen showing 3/3 and the third star.
        game.Answer("wait 5");
        screen = game.Do("wait 4");
        Assert.Equal(TaskPhase.Completed, TaskManager.Instance.CurrentPhase);
        Assert.Contains("ScoreBackground: image", screen);
        Assert.Contains("ScoreText: \"3/3\"", screen);
        Assert.Contains("Star3: image", screen);

        // Restart must reload MainScene afresh: PreBlast phase, score 0, and a first right answer
        // worth 10 without any exception text on screen.
        game.Do("click Restart", "wait 0.5");
        Assert.Equal("MainScene", Host.ActiveScene);
        Assert.Equal(TaskPhase.PreBlast, TaskManager.Instance.CurrentPhase);
        Assert.Equal(0, Score);
        game.EndDialogue();
        screen = game.Do("click FieldBarriers", "click Answer1");
        Assert.Contains("CheckMark1", screen);
        Assert.Equal(10, Score);
        Assert.DoesNotContain("Exception", screen);

        game = Session.AfterBlast();
        // Opens the score screen directly on a fresh after-blast game to reach its menu button
        // without finishing the round.
        GameObject.FindObjectOfType<UIManager>().UpdateScoreScreenState(true);
        game.Do("wait 1", "click ContinueToMenu", "wait 0.5");
        Assert.Equal("MainMenu", Host.ActiveScene);
    }
}
