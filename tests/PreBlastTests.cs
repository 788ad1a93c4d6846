/*
 * Checks the pre-blast half of a round through Session's typed commands: how answers score, the
 * move, build and dig modes, the excavator and berm, the traffic on the road, the vehicle on its
 * loop, the workers, and the point where the phase ends. Each test starts a fresh game at the site
 * with the intro already read. It acts by clicks, drags and waits, then asserts on the screen text
 * Do returns and on task components found by name. Many asserts sit right after waits long enough
 * for an animation or a navigation agent to finish.
 */
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class PreBlastTests
{
    private static int Score => ScoreManager.Instance.Score;

    [Fact]
    public void AWrongAnswerFirstForfeitsThePointsAndARightOneScoresOnce()
    {
        Session game = Session.Site();
        // Answer2 is wrong for the workers and brings their first wrong text. A right answer after
        // it marks both rows but scores nothing, so the score stays 0.
        string screen = game.Do("click Workers", "click Answer2", "wait 3");
        Assert.Contains("SpeakerName: \"Topi Teräsvilla\"", screen);
        Assert.Contains("DialogueText: \"" + Session.Text("_workersWrong1") + "\"", screen);
        game.EndDialogue();
        screen = game.Do("click Workers", "click Answer1");
        Assert.Contains("CrossMark2: image", screen);
        Assert.Contains("CheckMark1: image", screen);
        Assert.Contains("SmallText: \"" + Session.Text("_workersOk") + "\"", screen);
        Assert.Equal(0, Score);

        // The same right answer given twice scores only once, making 10, and CompletedCorrectly
        // stays false after it.
        game.Do("click BigRocks", "click Answer1", "click BigRocks", "click Answer1");
        Assert.Equal(10, Score);
        Assert.False(Session.Find<BigRockTask>("BigRocks").CompletedCorrectly);
    }

    [Fact]
    public void AMovedHerdFollowsThePointerLandsUprightAndFinishesOutsideItsArea()
    {
        Session game = Session.Site();
        // Answer1 puts the game in Move mode with the drag cursor. The herd counts as done only
        // once the reindeer are dropped outside their area, never inside it.
        string screen = game.Do("click Herd", "click Answer1");
        Assert.Equal(TaskMode.Move, TaskManager.Instance.TaskMode);
        Assert.Contains("Cursor: DragCursor", screen);
        ReindeerTask herd = Session.Find<ReindeerTask>("Herd");
        Assert.False(herd.CompletedCorrectly);

        game.Do("drag Reindeer(Clone) HerdArea", "wait 3");
        Assert.False(herd.CompletedCorrectly);
        // The distance from the first reindeer to (500, 0, 500) before the drop. Each reindeer
        // must end more than 5 units closer than this after the drag to Ground.
        Vector3 ground = new Vector3(500, 0, 500);
        float before = Vector3.Distance(herd.TaskObjectList[0].transform.position, ground);
        game.Do("drag Reindeer(Clone) Ground", "wait 3");
        Collider area = herd.TargetObjectList[0].ObjectCollider;
        foreach (GameObject deer in herd.TaskObjectList)
        {
            Assert.True(Vector3.Distance(deer.transform.position, ground) < before - 5, "the reindeer follow the pointer");
            // A reindeer counts as inside only if it lies within the collider's bounds and closer
            // to their centre than the x half-extent. Each reindeer must also rest at y 1 to one
            // decimal place and stand within about 8 degrees of upright, since the dot product is
            // above 0.99.
            Assert.False(area.bounds.Contains(deer.transform.position) && Vector3.Distance(deer.transform.position, area.bounds.center) < area.bounds.extents.x);
            Assert.Equal(1f, deer.transform.position.y, 1);
            Assert.True(Vector3.Dot(deer.transform.up, Vector3.up) > 0.99f, "standing up");
        }
        Assert.True(herd.CompletedCorrectly);

        // A reindeer left on its side is kicked up once and stood up when the herd is let go.
        GameObject fallen = herd.TaskObjectList[0];
        // Laid 90 degrees on its side and dragged again. Sixty samples at 0.05-second steps cover
        // 3 seconds, and the highest y seen must be between 5 and 7.
        fallen.transform.rotation = Quaternion.Euler(0, 0, 90);
        game.Do("drag Reindeer(Clone) Ground");
        float peak = 0;
        for (int i = 0; i < 60; i++)
        {
            peak = System.Math.Max(peak, fallen.transform.position.y);
            game.Do("wait 0.05");
        }
        Assert.InRange(peak, 5f, 7f);
        Assert.True(Vector3.Dot(fallen.transform.up, Vector3.up) > 0.99f, "stood up");

        ExcavatorPitTask pit = Session.Find<ExcavatorPitTask>("PitExcavator");
        // Dragged to its exit, the pit excavator completes its task, restores the system cursor
        // and rests at height 1.5.
        screen = game.Do("click PitExcavator", "click Answer1", "drag PitExcavator PitExit", "wait 2");
        Assert.True(pit.CompletedCorrectly);
        Assert.Contains("Cursor: system", screen);
        Assert.Equal(1.5f, pit.transform.position.y, 1);
    }

    [Fact]
    public void BuildAndDigLightTheirTargetSetTheCursorAndAreJudgedOnTheClick()
    {
        Session game = Session.Site();
        // Hovering the build button shows its label, and moving back to Ground clears the hover.
        Assert.Contains("HoverName: \"Rakenna\"", game.Do("move BuildButton"));
        game.Do("move Ground");

        // Answer2 on the containers enters build mode. The build spot is outlined in the colour a
        // clicked task gets in SiteTests, and the build cursor and highlight show. Clicking the
        // spot judges the choice as wrong, restores the system cursor and removes the highlight.
        string screen = game.Do("click Containers", "click Answer2");
        Assert.Matches(@"ContainerBuildSpot \(.*outline RGBA\(1\.00, 0\.71, 0\.16", screen);
        Assert.Contains("Cursor: BuildCursor", screen);
        Assert.Contains("BuildHighlight: image", screen);
        screen = game.Do("click ContainerBuildSpot", "wait 3");
        Assert.Contains("DialogueText: \"" + Session.Text("_containersWrong1") + "\"", screen);
        Assert.Contains("Cursor: system", screen);
        Assert.DoesNotContain("BuildHighlight", screen);
        game.EndDialogue();

        // Answer3 on the pit excavator enters dig mode the same way, and clicking the dig spot
        // brings the second wrong text.
        screen = game.Do("click PitExcavator", "click Answer3");
        Assert.Contains("Cursor: DigCursor", screen);
        Assert.Contains("DigHighlight: image", screen);
        Assert.Contains("DialogueText: \"" + Session.Text("_pitExcavatorWrong2") + "\"", game.Do("click PitDigSpot", "wait 3"));
    }

    [Fact]
    public void TheExcavatorBuildsTheBermAfterItsPauseAndDrivesBack()
    {
        Session game = Session.Site();
        Transform excavator = Session.Find<ExcavatorNavMesh>("Excavator").transform;
        Vector3 parked = excavator.position;
        TurvavalliTask berm = Session.Find<TurvavalliTask>("Berm");
        // One second after Answer1, the excavator has left its parked spot, no berm piece is shown
        // yet, and the engine pitch is between 0.5 and 1. Five seconds later the piece shows and
        // the task is done. Eight more seconds bring the excavator back within 1 unit with its
        // pitch at 0.2 or less.
        string screen = game.Do("click Berm", "click Answer1", "wait 1");
        Assert.DoesNotContain("BermPiece1", screen);
        Assert.True(Vector3.Distance(excavator.position, parked) > 1, "the excavator sets off");
        Assert.False(berm.CompletedCorrectly);
        Assert.InRange(EnginePitch(screen), 0.5f, 1f);

        Assert.Contains("BermPiece1", game.Do("wait 5"));
        Assert.True(berm.CompletedCorrectly);
        game.Do("wait 8");
        Assert.True(Vector3.Distance(excavator.position, parked) < 1, "the excavator is back");
        Assert.InRange(EnginePitch(game.Do()), 0f, 0.2f);
    }

    /// <summary>The pitch of the excavator's engine as the screen shows it playing.</summary>
    private static float EnginePitch(string screen)
    {
        // Captures the digits and dots after "pitch". Parsing with the invariant culture treats
        // the dot as the decimal point whatever the machine's locale is, so "pitch 0.75" gives
        // 0.75.
        Match line = Regex.Match(screen, @"ExcavatorEngine: sound Engine, pitch ([\d.]+)");
        Assert.True(line.Success, "the excavator's engine plays");
        return float.Parse(line.Groups[1].Value, CultureInfo.InvariantCulture);
    }

    [Fact]
    public void CarsDriveBothWaysQueueAndComeBackAndTheRoadIsClosedOnlyWithoutCars()
    {
        Session game = Session.Site();
        BarrierTask barriers = Session.Find<BarrierTask>("RoadBarriers");
        bool east = false, west = false, queued = false, back = false;
        // The last x of each car, indexed like Vehicles, with 0 meaning no sample yet. It has four
        // slots because the distinct-position check below expects four cars.
        float[] last = new float[4];
        for (int step = 0; step < 60; step++)
        {
            game.Do("wait 0.5");
            for (int i = 0; i < barriers.Vehicles.Count; i++)
            {
                GameObject car = barriers.Vehicles[i];
                NavMeshAgent agent = car.GetComponent<NavMeshAgent>();
                east |= agent.velocity.x > 10;
                west |= agent.velocity.x < -10;
                // Queued means active with the agent off or its speed under 30. Back means x
                // changed by more than 300 within half a second, too far to drive in that time.
                queued |= car.activeSelf && (!agent.enabled || agent.speed < 30);
                back |= last[i] != 0 && Mathf.Abs(car.transform.position.x - last[i]) > 300;
                last[i] = car.transform.position.x;
            }
        }
        Assert.True(east && west, "cars drive both ways");
        Assert.True(queued, "a car slows behind another");
        Assert.True(back, "cars start again from the road's ends");
        // All four cars must end at different x positions.
        Assert.Equal(4, barriers.Vehicles.Select(c => c.transform.position.x).Distinct().Count());

        // The barriers complete within 100 steps of 0.1 seconds. Afterwards, no car may stand
        // inside the no-car zone's bounds.
        game.Do("click RoadBarriers", "click Answer1");
        Collider zone = Session.Find<Transform>("NoCarZone").GetComponent<Collider>();
        for (int step = 0; step < 100 && !barriers.CompletedCorrectly; step++)
        {
            Assert.False(barriers.CompletedCorrectly);
            game.Do("wait 0.1");
        }
        Assert.True(barriers.CompletedCorrectly);
        Assert.DoesNotContain(barriers.Vehicles, car => zone.bounds.Contains(car.transform.position));
    }

    [Fact]
    public void TheHiluxDrivesItsLoopAndTheWorkersWalkToSafetyOrStop()
    {
        Session game = Session.Site();
        Transform hilux = Session.Find<HiluxNavMesh>("Hilux").transform;
        bool north = false, south = false;
        // Forty half-second samples cover 20 seconds. The flags latch when the vehicle's z passes
        // above 620 or below 565.
        for (int step = 0; step < 40; step++)
        {
            game.Do("wait 0.5");
            north |= hilux.position.z > 620;
            south |= hilux.position.z < 565;
        }
        Assert.True(north && south, "the Hilux drives round its loop");

        WorkerTask workers = Session.Find<WorkerTask>("Workers");
        // Two seconds after Answer1 the first worker is on screen. Within 20 more seconds the task
        // must be done, with that worker within 10 units of (430, 1, 485).
        game.Do("click Workers", "click Answer1", "wait 2");
        Vector3 walked = workers.TaskObjectList[0].transform.position;
        Assert.Contains("Worker1 (", game.Do());
        game.Do("wait 20");
        Assert.True(workers.CompletedCorrectly);
        Assert.True(Vector3.Distance(workers.TaskObjectList[0].transform.position, new Vector3(430, 1, 485)) < 10);

        game = Session.Site();
        workers = Session.Find<WorkerTask>("Workers");
        // In a second game, Answer2 given 2 seconds after the walk began must hold the first
        // worker at the same position for 10 seconds and leave the task not done.
        game.Do("click Workers", "click Answer1", "wait 2", "click Workers", "click Answer2");
        game.EndDialogue();
        game.Do("wait 1");
        Vector3 stopped = workers.TaskObjectList[0].transform.position;
        game.Do("wait 10");
        Assert.Equal(stopped, workers.TaskObjectList[0].transform.position);
        Assert.False(workers.CompletedCorrectly);
    }

    [Fact]
    public void ThePhaseEndsWithTheLastRealTaskAndNotBefore()
    {
        Session game = Session.Site();
        // PreBlastAnswers finishes every task except the road barriers, so the phase stays
        // PreBlast. The barriers then move it to Explosion within 5 seconds, and the first 10
        // characters of the first-half text appear.
        game.Do(Session.PreBlastAnswers);
        Assert.Equal(TaskPhase.PreBlast, TaskManager.Instance.CurrentPhase);
        game.Do("click RoadBarriers", "click Answer1", "wait 5");
        Assert.Equal(TaskPhase.Explosion, TaskManager.Instance.CurrentPhase);
        Assert.Contains(Session.Text("_firstHalfDone").Substring(0, 10), game.Do());
    }
}
