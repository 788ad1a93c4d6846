/*
 * Presents a three-way choice for an excavator task. ExecuteCorrect scores and records success,
 * and ExecuteIncorrect1 records a failure. ExecuteIncorrect2 starts build mode on the first
 * target, and its completion in TaskBuildCompleted is recorded as a failed third answer. Every
 * path resets the shared and own task modes except the build branch, which keeps both at Build
 * until the build ends.
 */
using UnityEngine;

public class ExcavatorFarTask : TaskObject
{

    private void Start()
    {
		// Randomize button top
		RandomizeButtonOrder();
    }

    public override void ExecuteCorrect()
    {
        // Completed correctly
        HasBeenAnsweredCorrectly = true;
        TaskManager.Instance.TaskMode = TaskMode.None;
        this.TaskMode = TaskMode.None;

        TaskHistoryManager.Instance.AddNewTask(this, 1, true, gameObject);

        if (canChangeScore)
        {
            ScoreManager.Instance.AddScore(10);
            canChangeScore = false;
        }

        DialogueManager.Instance.StartSmallDialogue(CorrectDialogue, true);
    }

    public override void ExecuteIncorrect1()
    {
        // Completed incorrectly
        TaskManager.Instance.TaskMode = TaskMode.None;
        this.TaskMode = TaskMode.None;

        TaskHistoryManager.Instance.AddNewTask(this, 2, false, gameObject);

        canChangeScore = false;
        DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[0]);
    }

    public override void ExecuteIncorrect2()
    {
        // Begin build task
        canChangeScore = false;
        TaskManager.Instance.TaskMode = TaskMode.Build;
        this.TaskMode = TaskMode.Build;
        // Activates target 0 for building; TaskBuildCompleted deselects it again.
        ChangeCurrentTargetObject(0);    
    }

    public override void TaskBuildCompleted()
    {
		// Completed incorrectly
		TaskManager.Instance.TaskMode = TaskMode.None;
        this.TaskMode = TaskMode.None;

		TaskHistoryManager.Instance.AddNewTask(this, 3, false, gameObject);

        DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[1]);
        DeselectTargetObjects();
    } 
}
