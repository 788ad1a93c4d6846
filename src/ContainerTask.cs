using UnityEngine;

/// <summary>
/// Container task. The first incorrect option switches to build mode instead of ending the task.
/// </summary>
public class ContainerTask : TaskObject
{
    void Start()
    {
        // Shuffles the answer buttons and caches the child bodies and starting position for build
        // mode.
        RandomizeButtonOrder();
        RigidBodys = GetComponentsInChildren<Rigidbody>();
        PrevPos = transform.position;
    }

    /// <summary>
    /// Finishing a build is always logged as a wrong answer (number 2).
    /// </summary>
    public override void TaskBuildCompleted()
    {
        TaskManager.Instance.TaskMode = TaskMode.None;
        TaskMode = TaskMode.None;
        TaskHistoryManager.Instance.AddNewTask(this, 2, false, gameObject); //Inform TaskHistoryManager of answer initiated by pressing check answer button
        DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[0]);
        DeselectTargetObjects();
    }

    public override void ExecuteCorrect()
    {
        TaskMode = TaskMode.None;
        TaskManager.Instance.TaskMode = TaskMode.None;
        TaskHistoryManager.Instance.AddNewTask(this, 1, true, gameObject); //Inform TaskHistoryManager of answer initiated by pressing check answer button
        DeselectTargetObjects();
        DialogueManager.Instance.StartSmallDialogue(CorrectDialogue, true); //boolean true to play sound
    }

    public override void ExecuteIncorrect1()
    {
        // Build mode is set on both the task and the manager so input is routed to building.
        TaskMode = TaskMode.Build;
        TaskManager.Instance.TaskMode = TaskMode.Build;
        ChangeCurrentTargetObject(0);
    }

    public override void ExecuteIncorrect2()
    {
        TaskMode = TaskMode.None;
        TaskManager.Instance.TaskMode = TaskMode.None;
        TaskHistoryManager.Instance.AddNewTask(this, 3, false, gameObject); //Inform TaskHistoryManager of answer initiated by pressing check answer button
        DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[1]);
        DeselectTargetObjects();
    }

}
