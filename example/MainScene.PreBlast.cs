using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// The site before the blast: the road with its traffic, the field road, the workers, the berm,
/// the reindeer, the excavators, the containers, the big rocks and the spruces.
/// </summary>
public static partial class MainScene
{
    public const float Road = 560;

    /// <summary>
    /// A task's target: a spot clicked for a build or dig, on the TargetObject layer, or the area
    /// a move ends in or out of. Such an area rises from the ground to hold what is dragged over
    /// it, and is kept out of the rays (Ignore Raycast), so that what stands inside it can still
    /// be pressed.
    /// </summary>
    private static GameObject Target(string name, Vector3 position, Vector3 size, bool insideArea, Transform parent = null, bool moveArea = false)
    {
        GameObject target = Build.Object(name, parent);
        target.transform.position = position;
        target.layer = moveArea ? 2 : 11;
        BoxCollider box = target.AddComponent<BoxCollider>();
        box.size = size;
        box.center = moveArea ? Vector3.up * (size.y / 2) : Vector3.zero;
        box.isTrigger = true;
        target.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard"));
        GameObject projector = Prop(name + "Projector", position, target.transform);
        projector.SetActive(false);
        target.AddComponent<TargetObject>().Set("highlightableObject", Outline(target)).Set("areaProjector", projector)
            .Set("insideArea", insideArea);
        return target;
    }

    private static GameObject Point(string name, Vector3 position)
    {
        GameObject point = Build.Object(name);
        point.transform.position = position;
        return point;
    }

    /// <summary>A selectable part of a task: a box on the TaskObject layer with its own outline.</summary>
    private static GameObject Part(string name, Vector3 position, Vector3 size, Transform parent, bool body = false)
    {
        GameObject part = Build.Box(name, position, size, 10, parent);
        Outline(part);
        if (body)
        {
            part.AddComponent<Rigidbody>();
        }
        return part;
    }

    private static DrawObjects Draw(string name, Transform parent, GameObject prefab, params Vector3[] positions)
    {
        List<Location> locations = new List<Location>();
        foreach (Vector3 position in positions)
        {
            locations.Add(new Location { Position = position, Rotation = Quaternion.identity });
        }
        GameObject holder = Build.Object(name, parent);
        holder.transform.position = parent.position;
        return holder.AddComponent<DrawObjects>().Set("prefabObjects", new List<GameObject> { prefab }).Set("locations", locations);
    }

    private static void PreBlastTasks()
    {
        FieldBarriers();

        // The field road's gate: closed before the blast, then handed on to its post-blast task.
        Vector3 gate = Centre + new Vector3(40, 1, 30);
        FieldBarrierCloseTask close = Task<FieldBarrierCloseTask>("FieldGate", gate, new Vector3(16, 2, 3), TaskPhase.PreBlast, "fieldGate", 1);
        FieldBarriersTask reopen = AddTask<FieldBarriersTask>(close.gameObject, TaskPhase.PostBlast, "fieldGateAfter", 1);
        close.Set("fieldBarriersTask", reopen);
        List<GameObject> arms = Arms("FieldGateArm", close.transform, gate + Vector3.left * 4, gate + Vector3.right * 4);
        close.Set("taskObjectList", arms);
        reopen.Set("taskObjectList", arms);

        // The workers leave the blast area for their safe spot.
        WorkerTask workers = Task<WorkerTask>("Workers", Centre + new Vector3(-30, 1, 5), new Vector3(3, 2, 3), TaskPhase.PreBlast, "workers", 2);
        List<GameObject> people = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            GameObject worker = Part("Worker" + (i + 1), Centre + new Vector3(-36 + i * 4, 1, 0), new Vector3(1, 2, 1), workers.transform);
            worker.AddComponent<Animator>();
            worker.AddComponent<NavMeshAgent>().speed = 6f;
            worker.AddComponent<Worker>();
            people.Add(worker);
        }
        workers.Set("taskObjectList", people)
            .Set("_correctPos", Point("WorkerSafeSpot", Centre + new Vector3(-70, 0, -15)).transform)
            .Set("_incorrectContainerPos", Point("WorkerContainerSpot", Centre + new Vector3(-60, 0, 12)).transform)
            .Set("_incorrectCliffPos", Point("WorkerCliffSpot", Centre + new Vector3(-15, 0, -15)).transform);
        // The dialogue for the workers sent to the cliff.
        workers.InCorrectDialogues.Add(Dialogue(Line(Character.TopiTerasvilla, Mood.Disappointed, "_workersWrong3")));

        // The berm, built by the excavator; its pieces are hidden until then.
        TurvavalliTask berm = Task<TurvavalliTask>("Berm", Centre + new Vector3(30, 1, 5), new Vector3(10, 2, 3), TaskPhase.PreBlast, "berm", 2);
        berm._RandomizeButtonOrder = true;
        List<GameObject> pieces = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            GameObject piece = Prop("BermPiece" + (i + 1), Centre + new Vector3(26 + i * 4, 1, 8), berm.transform);
            piece.SetActive(false);
            pieces.Add(piece);
        }
        berm.Set("taskObjectList", pieces);

        // The reindeer herd, to be driven out of its area; where it grazes is drawn at the start.
        GameObject deer = Build.Box("Reindeer", Vector3.zero, new Vector3(1.5f, 2, 3), 10);
        deer.AddComponent<Rigidbody>();
        Outline(deer);
        Host.Prefab(deer);
        // The herd's own box lies flat on the ground, so a reindeer standing on it is what the pointer meets.
        ReindeerTask herd = Task<ReindeerTask>("Herd", Centre + new Vector3(60, 0.1f, 20), new Vector3(4, 0.2f, 4), TaskPhase.PreBlast, "herd", 1);
        herd.Set("_reindeerObj", deer).Set("_reindeerCount", 3).Set("_reindeerRadius", 5f)
            .Set("_targetObjectList", new List<TargetObject> { Target("HerdArea", Centre + new Vector3(60, 0, 20), new Vector3(24, 10, 24), false, herd.transform, true).GetComponent<TargetObject>() });
        herd.gameObject.AddComponent<ChangePositions>().Set("locations", new List<Location>
        {
            new Location { Position = Centre + new Vector3(60, 0.1f, 20), Rotation = Quaternion.identity },
            new Location { Position = Centre + new Vector3(70, 0.1f, 10), Rotation = Quaternion.identity },
            new Location { Position = Centre + new Vector3(55, 0.1f, 25), Rotation = Quaternion.identity },
        });

        // The excavator in the pit, to be moved out before the blast.
        ExcavatorPitTask pit = Task<ExcavatorPitTask>("PitExcavator", Centre + new Vector3(15, 1.5f, -10), new Vector3(4, 3, 6), TaskPhase.PreBlast, "pitExcavator", 2);
        pit.gameObject.AddComponent<Rigidbody>();
        pit.Set("taskObjectList", new List<GameObject> { pit.gameObject }).Set("_targetObjectList", new List<TargetObject>
        {
            Target("PitExit", Centre + new Vector3(-30, 0, -10), new Vector3(16, 10, 16), true, null, true).GetComponent<TargetObject>(),
            Target("PitDigSpot", Centre + new Vector3(-5, 0.5f, -10), new Vector3(8, 1, 8), false).GetComponent<TargetObject>(),
        });

        // Decoys: what is safe as it is.
        ExcavatorFarTask far = Task<ExcavatorFarTask>("FarExcavator", Centre + new Vector3(58, 1.5f, -5), new Vector3(4, 3, 6), TaskPhase.PreBlast, "farExcavator", 2);
        far.BluffObject = true;
        far._RandomizeButtonOrder = true;
        far.Set("_targetObjectList", new List<TargetObject> { Target("FarBuildSpot", Centre + new Vector3(40, 0.5f, 18), new Vector3(8, 1, 8), false).GetComponent<TargetObject>() });

        ContainerTask containers = Task<ContainerTask>("Containers", Centre + new Vector3(-60, 1.5f, 20), new Vector3(6, 3, 3), TaskPhase.PreBlast, "containers", 2);
        containers.BluffObject = true;
        containers._RandomizeButtonOrder = true;
        containers.Set("_targetObjectList", new List<TargetObject> { Target("ContainerBuildSpot", Centre + new Vector3(-55, 0.5f, 5), new Vector3(8, 1, 8), false).GetComponent<TargetObject>() });

        GameObject boulder = Build.Box("Boulder", Vector3.zero, new Vector3(2, 2, 2), 10);
        boulder.AddComponent<Rigidbody>();
        Outline(boulder);
        Host.Prefab(boulder);
        BigRockTask rocks = Task<BigRockTask>("BigRocks", Centre + new Vector3(65, 1.5f, 35), new Vector3(3, 3, 3), TaskPhase.PreBlast, "bigRocks", 2);
        rocks.BluffObject = true;
        rocks.Set("drawObjects", Draw("BigRockSpots", rocks.transform, boulder, Centre + new Vector3(70, 1, 30), Centre + new Vector3(60, 1, 30), Centre + new Vector3(68, 1, 40)));

        GameObject tree = Build.Box("Spruce", Vector3.zero, new Vector3(2, 6, 2), 10);
        Outline(tree);
        Host.Prefab(tree);
        SpruceTask spruces = Task<SpruceTask>("Spruces", Centre + new Vector3(-65, 3, 40), new Vector3(2, 6, 2), TaskPhase.PreBlast, "spruces", 2);
        spruces.BluffObject = true;
        spruces.Set("drawObjects", Draw("SpruceSpots", spruces.transform, tree, Centre + new Vector3(-70, 3, 45), Centre + new Vector3(-60, 3, 45), Centre + new Vector3(-65, 3, 50)));
    }

    // The excavator that builds and digs what the tasks hand it.
    private static void Excavator()
    {
        GameObject excavator = Build.Box("Excavator", Centre + new Vector3(40, 1.5f, -10), new Vector3(4, 3, 7));
        excavator.AddComponent<NavMeshAgent>().speed = 10f;
        AudioSource engine = Build.Object("ExcavatorEngine", excavator.transform).AddComponent<AudioSource>();
        engine.clip = AudioClip.Create("Engine", 44100, 1, 44100, false);
        engine.loop = true;
        excavator.AddComponent<ExcavatorNavMesh>();
    }

    /// <summary>The road's barriers and traffic, and the Hilux on its loop north of the road.</summary>
    private static CarCreator Traffic()
    {
        Prop("RoadSurface", new Vector3(500, 0, Road), null).transform.localScale = new Vector3(800, 0.02f, 10);
        BarrierTask barriers = Task<BarrierTask>("RoadBarriers", new Vector3(475, 1, Road - 12), new Vector3(6, 2, 4), TaskPhase.PreBlast, "roadBarriers", 1);
        GameObject zone = Build.Object("NoCarZone");
        zone.transform.position = new Vector3(500, 1, Road);
        zone.layer = 2;
        BoxCollider zoneBox = zone.AddComponent<BoxCollider>();
        zoneBox.size = new Vector3(120, 4, 16);
        zoneBox.isTrigger = true;
        barriers.Set("taskObjectList", Arms("RoadBarrierArm", barriers.transform, new Vector3(440, 1, Road), new Vector3(560, 1, Road)))
            .Set("_noCarZone", zoneBox);
        AddTask<BarrierPostblastTask>(barriers.gameObject, TaskPhase.PostBlast, "roadBarriersAfter", 1)
            .Set("taskObjectList", Arms("RoadBarrierAfterArm", barriers.transform, new Vector3(450, 1, Road), new Vector3(550, 1, Road)))
            .Set("_noCarZone", zoneBox);

        foreach (float x in new[] { 100f, 900f })
        {
            GameObject end = Build.Object(x < 500 ? "RoadEndWest" : "RoadEndEast");
            end.transform.position = new Vector3(x, 1, Road);
            end.layer = 12;
            BoxCollider endBox = end.AddComponent<BoxCollider>();
            endBox.size = new Vector3(10, 4, 20);
            endBox.isTrigger = true;
        }
        Transform[] Way(string name, float z, params float[] xs)
        {
            Transform[] points = new Transform[xs.Length];
            for (int i = 0; i < xs.Length; i++)
            {
                points[i] = Point(name + (i + 1), new Vector3(xs[i], 0.75f, z)).transform;
            }
            return points;
        }
        GameObject car = Build.Box("Car", new Vector3(870, 0.75f, Road - 2), new Vector3(4, 1.5f, 2), 10);
        NavMeshAgent agent = car.AddComponent<NavMeshAgent>();
        agent.acceleration = 20f;
        agent.autoBraking = false;
        AudioSource engine = Build.Object("CarEngine", car.transform).AddComponent<AudioSource>();
        engine.clip = AudioClip.Create("Engine", 44100, 1, 44100, false);
        engine.loop = true;
        AudioSource horn = Build.Object("CarHorn", car.transform).AddComponent<AudioSource>();
        horn.clip = AudioClip.Create("Horn", 44100, 1, 44100, false);
        horn.playOnAwake = false;
        ParticleSystem anger = Build.Object("CarAnger", car.transform).AddComponent<ParticleSystem>();
        anger.playOnAwake = false;
        anger.loop = true;
        car.AddComponent<CarNavMesh>().Set("_wayPoints", Way("CarWay", Road - 2, 870, 500, 100))
            .Set("_wayPointsFlipped", Way("CarWayBack", Road + 2, 130, 500, 900))
            .Set("_audioSourceEngine", engine).Set("_audioSourceHorn", horn).Set("_angerParticle", anger);
        CarCreator creator = Build.Object("CarCreator").AddComponent<CarCreator>().Set("_carObject", car).Set("_carCount", 3);

        // The site's own pickup, on the vehicles' layer: it drives a stretch of the road with the
        // traffic, then back along the site's north edge.
        GameObject hilux = Build.Box("Hilux", new Vector3(300, 1, Road + 2), new Vector3(4, 2, 2), 10);
        hilux.AddComponent<NavMeshAgent>().acceleration = 20f;
        hilux.AddComponent<HiluxNavMesh>().Set("_wayPoints", new[]
        {
            Point("HiluxWay1", new Vector3(700, 1, Road + 2)).transform, Point("HiluxWay2", new Vector3(700, 1, 600)).transform,
            Point("HiluxWay3", new Vector3(300, 1, 600)).transform, Point("HiluxWay4", new Vector3(300, 1, Road + 2)).transform,
            Point("HiluxWay5", new Vector3(340, 1, Road + 2)).transform, Point("HiluxWay6", new Vector3(380, 1, Road + 2)).transform,
        });
        return creator;
    }
}
