/*
 * Handles moving an excavator into a pit. ExecuteCorrect scores once, switches both modes to Move
 * and activates target 0, and the later TaskMoveCompleted marks the task complete.
 * ExecuteIncorrect2 instead starts digging at target 1, and TaskDigCompleted records that as a
 * failed third answer, while ExecuteIncorrect1 fails at once.
 */
using UnityEngine;

public class ExcavatorPitTask : TaskObject
{
	public override void TaskMoveCompleted()
	{
		// The task's own mode stays Move until it is deselected, so a drag that ends the task still
		// drops the excavator on release.
		TaskManager.Instance.TaskMode = TaskMode.None;
		TaskHistoryManager.Instance.AddNewTask(this, 1, true, gameObject);
		CompletedCorrectly = true;
		DialogueManager.Instance.StartSmallDialogue(CorrectDialogue, true);
		DeselectTargetObjects();
	}
	
    public override void TaskDigCompleted()
    {
		TaskManager.Instance.TaskMode = TaskMode.None;
        this.TaskMode = TaskMode.None;
		TaskHistoryManager.Instance.AddNewTask(this, 3, false, gameObject);

		DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[1]);
		DeselectTargetObjects();
    }

    public override void ExecuteCorrect()
    {
        // Once the move has finished, choosing this answer again changes nothing, so modes and
        // targets are not reopened.
        if (CompletedCorrectly)
        {
            return;
        }
        HasBeenAnsweredCorrectly = true;
        TaskManager.Instance.TaskMode = TaskMode.Move;
        this.TaskMode = TaskMode.Move;
		if (canChangeScore)
		{
			ScoreManager.Instance.AddScore(10);
			canChangeScore = false;
		}

        ChangeCurrentTargetObject(0);
    }

    public override void ExecuteIncorrect1()
    {
		TaskManager.Instance.TaskMode = TaskMode.None;
        this.TaskMode = TaskMode.None;
		TaskHistoryManager.Instance.AddNewTask(this, 2, false, gameObject);

        canChangeScore = false;
        DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[0]);
        DeselectTargetObjects();
    }

    public override void ExecuteIncorrect2()
    {
		TaskManager.Instance.TaskMode = TaskMode.Dig;
        this.TaskMode = TaskMode.Dig;
        canChangeScore = false;
        ChangeCurrentTargetObject(1);
    }
}
