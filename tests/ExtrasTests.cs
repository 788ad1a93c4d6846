/*
 * Each test builds the site scene with Session.Site() and drives it with Do commands such as key,
 * move, scroll, drag, click, rclick and wait, each of which returns a text dump of the screen. It
 * then checks that dump or the state of components picked out with Session.Find and Session.Task.
 * Private fields are read through the reflection helper Field, so a renamed field shows up as null
 * rather than as a compile error. The scene and its clock carry over from one Do call to the next
 * within a test, so later steps see what earlier ones did.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class ExtrasTests
{
    /// <summary>
    /// Walks from the runtime type up through each base type with DeclaredOnly, because asking a
    /// derived type does not return a private field declared on a base class. The first declaration
    /// found wins. A name that no type declares gives null, so an unboxing cast such as
    /// (Quaternion) then throws and a cast to a class yields null.
    /// </summary>
    private static object Field(object target, string name)
    {
        for (System.Type t = target.GetType(); t != null; t = t.BaseType)
        {
            System.Reflection.FieldInfo f = t.GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.DeclaredOnly);
            if (f != null)
            {
                return f.GetValue(target);
            }
        }
        return null;
    }

    [Fact]
    public void TheLegacyCameraRigMovesZoomsTurnsAndRisesWithTheLegacyInput()
    {
        Session game = Session.Site();
        CameraMovement rig = Session.Find<CameraMovement>("CameraRig");
        Transform camera = ((Camera)Field(rig, "_camera")).transform;
        Vector3 start = rig.transform.position;
        // Holding W for one second must carry the rig more than one unit toward +z.
        game.Do("key w 1");
        Assert.True(rig.transform.position.z > start.z + 1, "keys move it");
        start = rig.transform.position;
        // BuildButton stands in as a point at the screen's edge: resting the pointer there for a
        // second scrolls the view, and moving back onto Ground stops it, by which time the rig
        // must have gone over one unit toward -x.
        game.Do("move BuildButton", "wait 1", "move Ground");
        Assert.True(rig.transform.position.x < start.x - 1, "the screen edge moves it");

        float distance = rig.Distance;
        game.Do("scroll 5");
        // Scrolling 5 must take exactly 5 off Distance, to three decimal places, so one scroll
        // unit zooms by one unit of distance.
        Assert.Equal(distance - 5, rig.Distance, 3);
        Quaternion direction = (Quaternion)Field(rig, "_cameraDirection");
        // The middle-button drag turns the private _cameraDirection. The yaw must differ
        // afterwards, while the pitch must still lie in the asserted band.
        game.Do("drag Ground MenuButton middle");
        Assert.NotEqual(direction.eulerAngles.y, ((Quaternion)Field(rig, "_cameraDirection")).eulerAngles.y);
        Assert.InRange(((Quaternion)Field(rig, "_cameraDirection")).eulerAngles.x, 24.99f, 89.91f);

        // Height reads the second number on the "Camera RigCamera: at (x, y," dump line, which is
        // the camera's y. The pattern takes only digits and dots, and InvariantCulture keeps '.'
        // as the decimal point on any machine, so "12.5" parses as 12.5.
        float Height(string screen) => float.Parse(Regex.Match(screen, @"Camera RigCamera: at \([\d.]+, ([\d.]+),").Groups[1].Value, CultureInfo.InvariantCulture);
        float height = Height(game.Do());
        // Each comparison first takes a fresh height from an empty Do, so Q and E are each
        // measured from where the camera stood just before the key.
        Assert.True(Height(game.Do("key q 1")) < height, "Q lowers it");
        height = Height(game.Do());
        Assert.True(Height(game.Do("key e 1")) > height, "E raises it");
    }

    [Fact]
    public void ADraggablePropFollowsThePointerAndIsThrownOnRelease()
    {
        Session game = Session.Site();
        game.Do("key d 3");
        Rigidbody crate = Session.Find<Rigidbody>("Crate");
        Vector3 start = crate.position;
        game.Do("drag Crate Terrain");
        Assert.True(Vector3.Distance(crate.position, start) > 5, "the crate follows the pointer");
        Assert.True(crate.velocity.magnitude > 0, "the crate is thrown");
        // Five more seconds must bring the crate to a full stop, compared exactly with
        // Vector3.zero rather than within a tolerance.
        game.Do("wait 5");
        Assert.Equal(Vector3.zero, crate.velocity);
    }

    [Fact]
    public void ThePatrolAgentLeadsTheCarAndTheStopZoneBrakesIt()
    {
        Session game = Session.Site();
        Patrol patrol = Session.Find<Patrol>("PatrolCar");
        // The front-left wheel is read through its private field so that the torques the script
        // sets can be checked directly.
        WheelCollider front = (WheelCollider)Field(patrol, "frontLeftWheel");
        game.Do("wait 3");
        // After three seconds the car must be driving with a motor torque of 100.
        Assert.Equal(100f, front.motorTorque);

        // The wheels drive the car after its agent by the second point into the stop zone, where it brakes and stays.
        bool passed = false;
        // Each of thirty one-second steps checks whether the car is within five units of
        // PatrolPoint2. The |= keeps one pass true even though the car leaves that point again
        // before the loop ends.
        for (int i = 0; i < 30; i++)
        {
            game.Do("wait 1");
            passed |= Vector3.Distance(patrol.transform.position, Session.Find<Transform>("PatrolPoint2").position) < 5;
        }
        Assert.True(passed, "the car goes round by its points");
        Vector3 parked = patrol.transform.position;
        // The checks after the loop rely on thirty seconds being enough for the car to reach the
        // stop zone and settle there.
        Assert.True(Session.Find<BoxCollider>("StopZone").bounds.Intersects(patrol.GetComponent<BoxCollider>().bounds), "the car stops in the stop zone");
        Assert.Equal(150f, front.brakeTorque);
        Assert.Equal(0f, front.motorTorque);
        game.Do("wait 5");
        // Exact equality after five more seconds means the brake holds the car with no drift at
        // all.
        Assert.Equal(parked, patrol.transform.position);
        Assert.True(patrol.Agent.isStopped, "the agent waits at its leash");
        // Moving the car 20 units left puts it outside the zone, and within 0.1 s the brake torque
        // must drop to zero, so braking depends on being in the zone rather than staying latched.
        patrol.transform.position = parked + Vector3.left * 20;
        game.Do("wait 0.1");
        Assert.Equal(0f, front.brakeTorque);
    }

    [Fact]
    public void SelectedVehiclesDriveForATerrainClickUntilTheSelectionIsCleared()
    {
        Session game = Session.Site();
        game.Do("key d 4", "scroll 20", "wait 1");
        VehicleObjectManager loader = Session.Find<VehicleObjectManager>("Loader");
        MoveToPosition drive = loader.GetComponent<MoveToPosition>();
        Transform destination = Session.Find<Transform>("LoaderDestination");
        CarControllerOld tractor = Session.Find<CarControllerOld>("Tractor");
        Vector3 start = destination.position;
        // With nothing selected, a terrain click must neither start the drive nor move the
        // destination marker.
        game.Do("click Terrain", "wait 1");
        Assert.False(drive.IsMoving);
        Assert.Equal(start, destination.position);

        // The loader is selected through SetSelected and the tractor through IsSelected, so a
        // single click must send both.
        loader.SetSelected();
        tractor.IsSelected = true;
        string screen = game.Do("click Terrain", "wait 3");
        // This is the terrain point the click hits; TargetPos, and later the loader's resting
        // place, must each land within three units of it.
        Vector3 terrain = new Vector3(650, 0.1f, 500);
        Assert.True(Vector3.Distance(drive.TargetPos, terrain) < 3);
        // The marker counts as driving once it is at least three units closer to the click than
        // where it started.
        Assert.True(Vector3.Distance(destination.position, terrain) < Vector3.Distance(start, terrain) - 3, "the destination marker drives for the click");
        Assert.Equal(100f, ((WheelCollider)Field(drive, "rearLeftWheel")).motorTorque);
        Assert.Equal(100f, ((WheelCollider)Field(tractor, "frontDriverWheel")).motorTorque);
        // The dump also carries logged lines, as the "Log:" check further down shows, so this
        // asserts that no exception was logged while both vehicles took the order.
        Assert.DoesNotContain("Exception", screen);
        Vector3 from = tractor.transform.position;
        game.Do("wait 10");
        Assert.False(drive.IsMoving);
        Assert.True(Vector3.Distance(loader.transform.position, terrain) < 3, "the loader drives to the click and stops");
        Assert.True(Vector3.Distance(tractor.transform.position, from) > 5, "the tractor drives too");

        // After the selection is cleared, a click on the crate must leave TargetPos unchanged.
        loader.ClearSelection();
        Vector3 target = drive.TargetPos;
        game.Do("click Crate", "wait 0.5");
        Assert.Equal(target, drive.TargetPos);
    }

    [Fact]
    public void BarrelsStandAtSomeOfTheirSpotsAndTheWindsockWavesEveryThreeSeconds()
    {
        Session game = Session.Site();
        Transform barrels = Session.Find<Transform>("Barrels");
        // The barrels stand at a varying subset of their spots, so only the count range and each
        // barrel's x, one of four fixed values, are checked.
        Assert.InRange(barrels.childCount, 1, 3);
        foreach (Transform barrel in barrels)
        {
            Assert.Contains(barrel.position.x, new[] { 630f, 635f, 640f, 645f });
        }

        // No Wave by 1.5 s but one by 3.5 s fits a wave every three seconds; the pattern allows
        // any text between the name and the animation.
        Assert.DoesNotContain("animation Wave", game.Do("wait 1.5"));
        Assert.Matches(@"Windsock \(.*\) animation Wave", game.Do("wait 2"));
    }

    [Fact]
    public void TheSkyTurnsAHundredthOfADegreeAStep()
    {
        Session game = Session.Site();
        // Sky reads the first number after "Sky: rotation " in the dump, parsed with
        // InvariantCulture.
        float Sky(string screen) => float.Parse(Regex.Match(screen, @"Sky: rotation ([\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture);
        float before = Sky(game.Do());
        // At a hundredth of a degree per step, a gain of 0.5 in one second means the wait must run
        // 50 steps, so a change to the step rate or to the turn per step fails at two decimal
        // places.
        Assert.Equal(before + 0.5f, Sky(game.Do("wait 1")), 2);
    }

    [Fact]
    public void TheBlastAreaTellsWhetherATasksObjectsAreInsideIt()
    {
        Session game = Session.Site();
        BlastArea area = Session.Find<BlastArea>("BlastAreaZone");
        WorkerTask workers = Session.Task<WorkerTask>("Workers");
        // The workers' whole object list is set first, so the check covers every object in it; the
        // Berm task, given nothing here, must read as outside.
        area.SetTaskObjects(workers, workers.TaskObjectList);
        Assert.True(area.CheckIfObjectIsInsideArea(workers));
        Assert.False(area.CheckIfObjectIsInsideArea(Session.Task<TurvavalliTask>("Berm")));

        // Answering the Workers task with Answer1 and waiting 20 s must take the workers out of
        // the area.
        game.Do("click Workers", "click Answer1", "wait 20");
        Assert.False(area.CheckIfObjectIsInsideArea(workers));

        // A single object is checked itself, not the list set before.
        area.SetTaskObject(workers, workers.gameObject);
        Assert.True(area.CheckIfObjectIsInsideArea(workers));
    }

    [Fact]
    public void TheSpeechBubbleTypesAMessageHoldsItAndClosesAgain()
    {
        Session game = Session.Site();
        // The bubble must be in the dump at once, hold the full text after one second and be gone
        // after three.
        SpeechBubbleSystem.Instance.ShowMessage("Tervetuloa", 1f);
        Assert.Contains("SpeechBubble", game.Do());
        Assert.Contains("SpeechText: \"Tervetuloa\"", game.Do("wait 1"));
        Assert.DoesNotContain("SpeechBubble", game.Do("wait 2"));
    }

    [Fact]
    public void TheDialogueTestKeysPlayTwoDialoguesOrClearTheQueue()
    {
        Session game = Session.Site();
        // A short press of U starts the first test dialogue, and two seconds let its text appear.
        Assert.Contains("DialogueText: \"" + Session.Text("_testDialogue1") + "\"", game.Do("key u 0.1", "wait 2"));
        // Clicking Ground must move on to the second test dialogue.
        game.Do("click Ground", "wait 2");
        Assert.Contains("DialogueText: \"" + Session.Text("_testDialogue2") + "\"", game.Do());
        game.Do("key t 0.1");
        // T must leave the private _dialogueQueue empty.
        Assert.Empty((List<Dialogue>)Field(DialogueManager.Instance, "_dialogueQueue"));
    }

    [Fact]
    public void TheBoomsBeamTurnsOpenOrClosedWithTheAnswer()
    {
        Session game = Session.Site();
        // BoomBeam is matched by its position in the dump: Answer2 moves it to (505, 7, 547) and
        // Answer1 brings it back to (510, 2, 547), each within three seconds.
        Assert.Contains("BoomBeam (510.0, 2.0, 547.0)", game.Do());
        Assert.Contains("BoomBeam (505.0, 7.0, 547.0)", game.Do("click Boom", "click Answer2", "wait 3"));
        Assert.Contains("BoomBeam (510.0, 2.0, 547.0)", game.Do("click Answer1", "wait 3"));
        Assert.True(Session.Task<TaskOpenClose>("Boom").BluffObject);
    }

    [Fact]
    public void DialogueStartersAddedToTheSceneStartTheirDialogues()
    {
        Session game = Session.Site();
        // Set assigns the private _startDialogue, and a starter added after the scene has loaded
        // must still show its dialogue within two seconds.
        new GameObject("Starter").AddComponent<StartDialogue>().Set("_startDialogue", MainScene.Dialogue(MainScene.Line(Character.RoosaRuuti, Mood.Normal, "_testDialogue1")));
        Assert.Contains("DialogueText: \"" + Session.Text("_testDialogue1") + "\"", game.Do("wait 2"));
        game.EndDialogue();

        new GameObject("Starters").AddComponent<StartMultipleDialogues>().Set("_startDialogues", new[]
        {
            MainScene.Dialogue(MainScene.Line(Character.RoosaRuuti, Mood.Normal, "_testDialogue1")),
            MainScene.Dialogue(MainScene.Line(Character.TopiTerasvilla, Mood.Normal, "_testDialogue2")),
        });
        // Two clicks on Ground step past the first dialogue so that the second one's text shows,
        // and the input map is still Dialogue while it does.
        game.Do("wait 2", "click Ground", "click Ground", "wait 2");
        Assert.Contains("DialogueText: \"" + Session.Text("_testDialogue2") + "\"", game.Do());
        Assert.Equal("Dialogue", Session.InputMap);
    }

    [Fact]
    public void TheTestMoveTaskIsDoneOnlyWhileInsideItsCorrectTrigger()
    {
        Session game = Session.Site();
        // The correct spot is a 4 by 4 by 4 trigger at (700, 1, 700); the moved box starts 50
        // units away along z, well outside it.
        GameObject correct = Build.Object("CorrectSpot");
        correct.transform.position = new Vector3(700, 1, 700);
        BoxCollider correctBox = correct.AddComponent<BoxCollider>();
        correctBox.isTrigger = true;
        correctBox.size = new Vector3(4, 4, 4);
        GameObject moved = Build.Box("TestMove", new Vector3(700, 1, 650), Vector3.one);
        TestTaskMove task = moved.AddComponent<TestTaskMove>().Set("_correctCollider", correctBox);
        game.Do("wait 0.1");
        Assert.False(task.CompletedCorrectly);

        // Placing the box on the trigger's centre puts it inside, and within 0.1 s the task must
        // log its line and report itself done. Moving the box back out must clear
        // CompletedCorrectly again, so the flag follows the overlap.
        moved.transform.position = correct.transform.position;
        Assert.Contains("Log: Oikeassa paikassa!", game.Do("wait 0.1"));
        Assert.True(task.CompletedCorrectly);
        moved.transform.position = new Vector3(700, 1, 650);
        game.Do("wait 0.1");
        Assert.False(task.CompletedCorrectly);
    }

    [Fact]
    public void ThePublicCallsOnTheHudAndTargetsShowWhatTheyName()
    {
        Session game = Session.Site();
        game.Do("click FieldBarriers");
        // The popup is opened first so that its Answer1 label is in the dump when its text is
        // changed.
        Session.Find<TaskPopupButton>("Answer1").SetButtonText("Uusi vastaus");
        Assert.Contains("Answer1Text: \"Uusi vastaus\"", game.Do());
        game.Do("rclick Ground");

        TargetObject spot = Session.Find<TargetObject>("ContainerBuildSpot");
        spot.HighlightObject();
        // HighlightObject must both outline the spot in the dump and add the
        // ContainerBuildSpotProjector object.
        Assert.Matches(@"ContainerBuildSpot \(.*outline RGBA\(1\.00, 0\.50, 0\.17", game.Do());
        Assert.Contains("ContainerBuildSpotProjector", game.Do());

        GameObject crate = Session.Find<Transform>("Crate").gameObject;
        // A TargetObject added to the crate at run time must switch the crate's own collider and
        // Rigidbody gravity off and on.
        TargetObject crateTarget = crate.AddComponent<TargetObject>();
        crateTarget.EnableColliderAndGravity(false);
        Assert.False(crate.GetComponent<Collider>().enabled);
        Assert.False(crate.GetComponent<Rigidbody>().useGravity);
        crateTarget.EnableColliderAndGravity(true);
        Assert.True(crate.GetComponent<Collider>().enabled && crate.GetComponent<Rigidbody>().useGravity);

        // Workers sent to the cliff come back, and the cliff's own dialogue shows.
        Session.Find<WorkerTask>("Workers").ExecuteIncorrect3();
        Assert.Contains("DialogueText: \"" + Session.Text("_workersWrong3") + "\"", game.Do("wait 10"));
        game.EndDialogue();

        HoverPanel hover = Session.Find<HoverPanel>("HoverPanel");
        // ShowHighlight and HideHighlight must add the HoverBox to the dump and remove it again.
        hover.ShowHighlight();
        Assert.Contains("HoverBox", game.Do());
        hover.HideHighlight();
        Assert.DoesNotContain("HoverBox", game.Do());
    }
}
