using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The blast and what it leaves: the charges, the sign it throws, the debris on the road, the pit's
/// tasks and the ditch at its bottom, and the order they are cleared in.
/// </summary>
public static partial class MainScene
{
    /// <summary>
    /// This is a property, not a field. Each read makes a new Material, so the containers and the
    /// far excavator get separate instances.
    /// </summary>
    private static Material Broken => new Material(Shader.Find("Broken")) { color = Color.gray };

    private static void Blast()
    {
        GameObject charge = Prop("Charge", Vector3.zero, null);
        charge.AddComponent<ParticleSystem>();
        Host.Prefab(charge);
        GameObject blast = Build.Object("BlastEffect");
        blast.transform.position = Centre + new Vector3(-20, 0, 5);
        // Mono clips at 44100 Hz, sized by length: 4 s gives 176400 samples and 8 s gives 352800.
        AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
        blast.AddComponent<BlastEffect>().Set("_blastPrefab", charge).Set("x", 3).Set("y", 2)
            .Set("_blastSound", Clip("Blast", 4)).Set("_blastLoopSound", Clip("BlastLoop", 1)).Set("_warningSound", Clip("Warning", 8))
            .Set("_audioSource", blast.AddComponent<AudioSource>());

        // The sign by the road, which the blast throws.
        Vector3 signAt = new Vector3(450, 1.5f, Road - 12);
        // The box is 3 high with its centre at y 1.5, so it stands on the ground. Its target at
        // signAt minus 1.5 up sits at y 0, at the sign's foot.
        SignsTask sign = Task<SignsTask>("Sign", signAt, new Vector3(0.6f, 3, 0.6f), TaskPhase.PostBlast, "sign", 1);
        // Kinematic, so gravity and collisions don't move it while this stays set.
        sign.gameObject.AddComponent<Rigidbody>().isKinematic = true;
        sign.Set("taskObjectList", new List<GameObject> { sign.gameObject })
            .Set("_targetObjectList", new List<TargetObject> { Target("SignSpot", signAt - Vector3.up * 1.5f, new Vector3(6, 3, 6), true, null, true).GetComponent<TargetObject>() });

        // Named throws if any of these four is not yet in the hierarchy, so Blast runs after the
        // calls in Create that build the rest of the site.
        Build.Object("PreBlastObjectTransform").AddComponent<PreBlastObjectTransform>().Set("defaulTransformArray", new[]
        {
            Named("PitExcavator"), Named("Worker1"), Named("Worker2"), Named("Worker3"),
        });
    }

    /// <summary>
    /// Returns the first exact match in Host.Hierarchy's order, so when names are duplicated the
    /// later objects are never found. No match throws ArgumentException carrying the name.
    /// </summary>
    private static Transform Named(string name)
    {
        foreach (GameObject go in Host.Hierarchy())
        {
            if (go.name == name)
            {
                return go.transform;
            }
        }
        throw new System.ArgumentException(name);
    }

    /// <summary>
    /// BigRocks, Containers and FarExcavator are looked up by name and given a second task. Each
    /// must already exist with a TaskController and an outline as its first child, which is why
    /// Create calls this after PreBlastTasks and Excavator.
    /// </summary>
    private static void PostBlastTasks()
    {
        // The road: the collapsed stretch, rocks and boulders on it, then the barriers opened.
        CollapsedRoad collapsed = Task<CollapsedRoad>("CollapsedRoad", new Vector3(480, 0, Road - 5), new Vector3(8, 1, 4), TaskPhase.PostBlast, "collapsedRoad", 1);
        collapsed.Set("taskObjectList", new List<GameObject> { collapsed.gameObject });

        SmallRockRoadTask roadRocks = Task<SmallRockRoadTask>("RoadRocks", new Vector3(515, 0.25f, Road + 12), new Vector3(2, 0.5f, 2), TaskPhase.PostBlast, "roadRocks", 1);
        roadRocks.MultipleTasks = true;
        List<GameObject> rocks = new List<GameObject>();
        for (int i = 0; i < 4; i++)
        {
            // Four rocks at x 505, 515, 525 and 535, alternating Road - 2 and Road + 2.
            rocks.Add(Part("RoadRock" + (i + 1), new Vector3(505 + i * 10, 0.5f, Road + (i % 2 == 0 ? -2 : 2)), new Vector3(1.5f, 1, 1.5f), roadRocks.transform));
        }
        roadRocks.Set("rockList", rocks);

        BouldersLargeTask boulders = Task<BouldersLargeTask>("LargeBoulders", new Vector3(525, 1, Road - 11), new Vector3(3, 2, 3), TaskPhase.PostBlast, "largeBoulders", 1);
        boulders._RandomizeButtonOrder = true;
        List<Rigidbody> bodies = new List<Rigidbody>();
        for (int i = 0; i < 2; i++)
        {
            // Two boulders at x 547 and 559, one on each side of Road. They are kinematic, so they
            // hold still.
            GameObject boulder = Part("LargeBoulder" + (i + 1), new Vector3(547 + i * 12, 1.5f, Road + (i == 0 ? -2 : 2)), new Vector3(3, 3, 3), boulders.transform, true);
            boulder.GetComponent<Rigidbody>().isKinematic = true;
            bodies.Add(boulder.GetComponent<Rigidbody>());
        }
        boulders.Set("rigidbodys", bodies.ToArray()).Set("audio", boulders.gameObject.AddComponent<AudioSource>());

        // The pit: the big rocks back to their pile first, then the rest in any order.
        GameObject bigRocks = Named("BigRocks").gameObject;
        // AddTask, not Task: the post-blast task joins the object's existing ones instead of
        // making a new box.
        BigrocksPostblast rocksBack = AddTask<BigrocksPostblast>(bigRocks, TaskPhase.PostBlast, "bigRocksAfter", 1);
        rocksBack._RandomizeButtonOrder = true;
        rocksBack.Set("drawObjects", bigRocks.GetComponentInChildren<DrawObjects>())
            .Set("_targetObjectList", new List<TargetObject> { Target("RockPile", new Vector3(545, 0, 542), new Vector3(10, 10, 8), true, null, true).GetComponent<TargetObject>() });

        GameObject containers = Named("Containers").gameObject;
        AddTask<ContainersPostBlast>(containers, TaskPhase.PostBlast, "containersAfter", 1)
            .Set("taskObjectList", new List<GameObject> { containers }).Set("_brokenMaterial", Broken);
        AddTask<ExcavatorPostblastTask>(Named("FarExcavator").gameObject, TaskPhase.PostBlast, "excavatorAfter", 1)
            .Set("_brokenMaterial", Broken);

        TopsoilTask topsoil = Task<TopsoilTask>("Topsoil", new Vector3(490, 0.25f, 520), new Vector3(8, 0.5f, 6), TaskPhase.PostBlast, "topsoil", 1);
        topsoil.Set("topsoilMesh", Prop("TopsoilMesh", new Vector3(490, 0.6f, 520), topsoil.transform));

        SmallRocksTask pitRocks = Task<SmallRocksTask>("PitRocks", new Vector3(445, 0.25f, 478), new Vector3(2, 0.5f, 2), TaskPhase.PostBlast, "pitRocks", 1);
        pitRocks.BluffObject = true;
        pitRocks.MultipleTasks = true;
        List<GameObject> pitRockList = new List<GameObject>();
        for (int i = 0; i < 3; i++)
        {
            // Three rocks at x 450, 456 and 462.
            pitRockList.Add(Part("PitRock" + (i + 1), new Vector3(450 + i * 6, 0.5f, 490), new Vector3(1.5f, 1, 1.5f), pitRocks.transform));
        }
        pitRocks.Set("rockList", pitRockList);

        BouldersSmallTask smallBoulders = Task<BouldersSmallTask>("SmallBoulders", new Vector3(588, 1, 545), new Vector3(2, 2, 2), TaskPhase.PostBlast, "smallBoulders", 1);
        smallBoulders.BluffObject = true;
        List<Rigidbody> small = new List<Rigidbody>();
        for (int i = 0; i < 2; i++)
        {
            // Two boulders at x 584 and 592.
            small.Add(Part("SmallBoulder" + (i + 1), new Vector3(584 + i * 8, 1, 550), new Vector3(1.5f, 1.5f, 1.5f), smallBoulders.transform, true).GetComponent<Rigidbody>());
        }
        smallBoulders.Set("rigidbodys", small.ToArray());

        // The pit's bottom: a ditch dug to one of three depths.
        DitchTask ditch = Task<DitchTask>("Ditch", new Vector3(500, 0.25f, 528), new Vector3(10, 0.5f, 4), TaskPhase.PostBlast, "ditch", 2);
        GameObject dug = Prop("DitchDug", new Vector3(500, 0, 528), ditch.transform);
        dug.SetActive(false);
        ditch.Set("taskObjectList", new List<GameObject> { dug }).Set("_targetObjectList", new List<TargetObject>
        {
            Target("DitchThree", new Vector3(488, 0.2f, 538), new Vector3(6, 0.4f, 4), false).GetComponent<TargetObject>(),
            Target("DitchFive", new Vector3(500, 0.2f, 538), new Vector3(6, 0.4f, 4), false).GetComponent<TargetObject>(),
            Target("DitchTen", new Vector3(512, 0.2f, 538), new Vector3(6, 0.4f, 4), false).GetComponent<TargetObject>(),
        });
    }

    /// <summary>
    /// Takes the last TaskObject on the named object. AddTask appends, so on an object with both a
    /// pre- and a post-blast task this is the post-blast one. An object with no TaskObject makes
    /// the index -1 and throws. The wrong-answer key is "_order" plus the name, e.g.
    /// "_orderCollapsedRoad".
    /// </summary>
    private static TaskOrder Order(string task, TaskOrderState stage, bool mandatory)
    {
        GameObject order = Build.Object("Order" + task);
        TaskObject[] tasks = Named(task).GetComponents<TaskObject>();
        return order.AddComponent<TaskOrder>().Set("taskObject", tasks[tasks.Length - 1]).Set("taskOrderType", stage).Set("mandatoryOrder", mandatory)
            .Set("wrongAnswerDialogue", Dialogue(Line(Character.TopiTerasvilla, Mood.Normal, "_order" + task)));
    }

    /// <summary>
    /// Every name here must match an object already in the hierarchy, or Named throws, so this runs
    /// after all task builders. Every road task is mandatory and kept in listed order.
    /// </summary>
    private static void TaskOrders(TaskOrderManager manager)
    {
        List<TaskOrder> road = new List<TaskOrder>();
        foreach (string task in new[] { "CollapsedRoad", "RoadRocks", "LargeBoulders", "Sign", "RoadBarriers", "FieldGate" })
        {
            road.Add(Order(task, TaskOrderState.roadTask, true));
        }
        List<TaskOrder> pit = new List<TaskOrder> { Order("BigRocks", TaskOrderState.pitTask, true) };
        foreach (string task in new[] { "Containers", "FarExcavator", "Topsoil", "PitRocks", "SmallBoulders" })
        {
            pit.Add(Order(task, TaskOrderState.pitTask, false));
        }
        manager.Set("roadTaskOrderList", road).Set("pitTaskOrderList", pit)
            .Set("pitBottonTaskOrderList", new List<TaskOrder> { Order("Ditch", TaskOrderState.pitBottomTask, true) })
            .Set("checkRoadTasksDialogue", Dialogue(Line(Character.TopiTerasvilla, Mood.Normal, "_checkRoad")))
            .Set("checkPitTasksDialogue", Dialogue(Line(Character.TopiTerasvilla, Mood.Normal, "_checkPit")))
            .Set("checkRestTasksDialogue", Dialogue(Line(Character.RoosaRuuti, Mood.Normal, "_checkRest")))
            .Set("lastTaskDialogue", Dialogue(Line(Character.RoosaRuuti, Mood.Excited, "_lastTask")));
    }
}
