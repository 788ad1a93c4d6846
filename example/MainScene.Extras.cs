using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;

/// <summary>
/// The scripts the game's flow does not use, each placed where it runs: east of the site, on a
/// patch of layer-9 terrain, out of the tasks' way.
/// </summary>
public static partial class MainScene
{
    /// <summary>Four wheels under the vehicle, front ones ahead; then the vehicle turns to face its way.</summary>
    private static WheelCollider[] Wheels(GameObject vehicle, float yaw)
    {
        WheelCollider[] wheels = new WheelCollider[4];
        string[] names = { "FrontLeft", "FrontRight", "RearLeft", "RearRight" };
        for (int i = 0; i < 4; i++)
        {
            GameObject wheel = Build.Object(vehicle.name + names[i] + "Wheel", vehicle.transform);
            wheel.transform.position = vehicle.transform.position + new Vector3(i % 2 == 0 ? -1 : 1, -0.5f, i < 2 ? 1.5f : -1.5f);
            wheels[i] = wheel.AddComponent<WheelCollider>();
        }
        vehicle.transform.rotation = Quaternion.Euler(0, yaw, 0);
        return wheels;
    }

    // A vehicle's body: heavy enough that its wheels' torque gives a walking pace against the drag.
    private static void Body(GameObject vehicle)
    {
        Rigidbody body = vehicle.AddComponent<Rigidbody>();
        body.mass = 400;
        body.drag = 0.6f;
    }

    private static void Extras(Transform sideButtons)
    {
        Build.Box("Terrain", new Vector3(650, 0.05f, 500), new Vector3(80, 0.1f, 80), 9);

        // The legacy camera rig, with a camera of its own.
        GameObject rig = Build.Object("CameraRig");
        rig.transform.position = new Vector3(650, 0, 500);
        Camera rigCamera = Build.Object("RigCamera", rig.transform).AddComponent<Camera>();
        rig.AddComponent<CameraMovement>().Set("_camera", rigCamera).Set("_cameraDirection", Quaternion.Euler(45, 0, 0)).Set("_distance", 30f);

        GameObject crate = Build.Box("Crate", new Vector3(625, 1.1f, 520), new Vector3(2, 2, 2));
        crate.AddComponent<Rigidbody>();
        crate.AddComponent<DraggableObject>();

        // The patrol car, led by its agent round its points, and the zone that stops it.
        List<Transform> points = new List<Transform>();
        for (int i = 0; i < 3; i++)
        {
            points.Add(Point("PatrolPoint" + (i + 1), new Vector3(630 + i * 20, 0.1f, 470 + (i % 2) * 20)).transform);
        }
        PatrolPoints patrolPoints = Build.Object("PatrolPoints").AddComponent<PatrolPoints>().Set("waypoints", points);
        GameObject agent = Build.Object("PatrolAgent");
        agent.AddComponent<NavMeshAgent>();
        Host.Prefab(agent);
        GameObject patrolCar = Build.Box("PatrolCar", new Vector3(620, 0.85f, 470), new Vector3(2, 1.5f, 4));
        Body(patrolCar);
        WheelCollider[] patrolWheels = Wheels(patrolCar, 90);
        patrolCar.AddComponent<Patrol>().Set("patrolPoints", patrolPoints).Set("agentDistanceToCar", 10f).Set("agentDistanceToWP", 3f)
            .Set("agentPrefab", agent).Set("frontLeftWheel", patrolWheels[0]).Set("frontRightWheel", patrolWheels[1])
            .Set("rearLeftWheel", patrolWheels[2]).Set("rearRightWheel", patrolWheels[3]);
        GameObject stop = Build.Object("StopZone");
        stop.transform.position = new Vector3(670, 1, 470);
        stop.layer = 2;
        BoxCollider stopBox = stop.AddComponent<BoxCollider>();
        stopBox.size = new Vector3(8, 4, 8);
        stopBox.isTrigger = true;
        stop.AddComponent<StopObject>();

        // A loader sent by clicks on the terrain once selected, with its destination marker, and an
        // older tractor that steers for the click itself.
        GameObject loader = Build.Box("Loader", new Vector3(660, 1.1f, 515), new Vector3(3, 2, 5));
        Body(loader);
        loader.AddComponent<NavMeshAgent>();
        WheelCollider[] loaderWheels = Wheels(loader, 214);
        loader.AddComponent<MoveToPosition>().Set("frontLeftWheel", loaderWheels[0]).Set("frontRightWheel", loaderWheels[1])
            .Set("rearLeftWheel", loaderWheels[2]).Set("rearRightWheel", loaderWheels[3]);
        GameObject destination = Prop("LoaderDestination", new Vector3(660, 0.2f, 522), loader.transform);
        destination.AddComponent<NavMeshAgent>();
        destination.AddComponent<MoveDestination>();
        loader.AddComponent<VehicleObjectManager>();

        GameObject tractor = Build.Box("Tractor", new Vector3(675, 1.1f, 525), new Vector3(2, 2, 3));
        Body(tractor);
        WheelCollider[] tractorWheels = Wheels(tractor, 0);
        tractor.AddComponent<CarControllerOld>().Set("frontDriverWheel", tractorWheels[0]).Set("frontPassengerWheel", tractorWheels[1])
            .Set("rearDriverWheel", tractorWheels[2]).Set("rearPassengerWheel", tractorWheels[3])
            .Set("frontWheels", Prop("TractorFrontWheels", tractor.transform.position + new Vector3(0, -0.5f, 1), tractor.transform).transform)
            .Set("rearWheels", Prop("TractorRearWheels", tractor.transform.position + new Vector3(0, -0.5f, -1), tractor.transform).transform);

        // Barrels set out at some of their spots.
        GameObject barrel = Prop("Barrel", Vector3.zero, null);
        Host.Prefab(barrel);
        List<Transform> spots = new List<Transform>();
        for (int i = 0; i < 4; i++)
        {
            spots.Add(Point("BarrelSpot" + (i + 1), new Vector3(630 + i * 5, 0.6f, 535)).transform);
        }
        Build.Object("Barrels").AddComponent<DrawObjectPositions>().Set("prefabObjects", new List<GameObject> { barrel }).Set("locations", spots);

        GameObject area = Build.Object("BlastAreaZone");
        area.transform.position = Centre + new Vector3(-10, 5, 5);
        area.layer = 2;
        BoxCollider areaBox = area.AddComponent<BoxCollider>();
        areaBox.size = new Vector3(60, 10, 40);
        areaBox.isTrigger = true;
        area.AddComponent<BlastArea>().Set("blastAreaCollider", areaBox);

        // The speech bubble over the side buttons.
        GameObject bubble = Build.Image("SpeechBubble", hud, 250, 220, 360, 100).gameObject;
        Text bubbleText = Build.Text("SpeechText", bubble.transform, 0, 0);
        bubble.SetActive(false);
        Build.Object("SpeechBubbleSystem").AddComponent<SpeechBubbleSystem>().Set("_appearDisappearTime", 0.3f).Set("_speechBubble", bubble)
            .Set("_text", bubbleText).Set("_tv", (RectTransform)sideButtons.GetChild(1)).Set("_rthv", (RectTransform)sideButtons.GetChild(0));

        GameObject flag = Prop("Windsock", new Vector3(600, 3, 540), null);
        flag.AddComponent<Animation>().clip = new AnimationClip { name = "Wave", length = 1f };
        flag.AddComponent<WaitAndStartAnimation>().Set("waitTime", 3f);

        VolumeProfile profile = ScriptableObject.CreateInstance<VolumeProfile>();
        profile.components.Add(ScriptableObject.CreateInstance<HDRISky>());
        GameObject sky = Build.Object("Sky");
        sky.AddComponent<Volume>().profile = profile;
        sky.AddComponent<HDRISkyRotate>().Set("volume", sky.GetComponent<Volume>());

        Build.Object("DialogueTest").AddComponent<DialogueTest>()
            .Set("dialogue", Dialogue(Line(Character.RoosaRuuti, Mood.Normal, "_testDialogue1")))
            .Set("dialogue2", Dialogue(Line(Character.TopiTerasvilla, Mood.Excited, "_testDialogue2")));

        // A boom across the site road: a decoy whose beam turns open or closed.
        TaskOpenClose boom = Task<TaskOpenClose>("Boom", Centre + new Vector3(5, 1, 47), new Vector3(3, 2, 3), TaskPhase.PreBlast, "boom", 1);
        boom.BluffObject = true;
        // The beam turns about its hinge at the post, so the bar swings up and down.
        GameObject hinge = Build.Object("BoomHinge", boom.transform);
        hinge.transform.position = Centre + new Vector3(5, 2, 47);
        Prop("BoomBeam", Centre + new Vector3(10, 2, 47), hinge.transform);
        boom.Set("beamObject", hinge);
    }
}
