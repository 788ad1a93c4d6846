/*
 * A task whose objects come from a DrawObjects component. A correct answer records a history
 * entry, adds 10 score only if no incorrect answer came earlier, and plays the correct dialogue.
 * Each incorrect answer records its own history code, plays one of two dialogues and clears the
 * score flag.
 */
using UnityEngine;

public class SpruceTask : TaskObject
{
    [SerializeField]
    DrawObjects drawObjects;
    bool moveBlastArea = false;

    public override void CreateObjects()
    {
        if (drawObjects != null)
        {
            // The list is replaced only when a DrawObjects component is assigned.
            taskObjectList = drawObjects.CreateObjects();
        }
    }

    public override void ExecuteCorrect()
    {
        HasBeenAnsweredCorrectly = true;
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
        TaskHistoryManager.Instance.AddNewTask(this, 2, false, gameObject);
        DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[0]);
        canChangeScore = false;
    }

    public override void ExecuteIncorrect2()
    {
        TaskHistoryManager.Instance.AddNewTask(this, 3, false, gameObject);
        DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[1]);
        canChangeScore = false;
    }
}
