/*
 * Builds its task objects through a DrawObjects component and handles three answer outcomes, each
 * recording a history entry and starting a dialogue. Score is added only on a correct answer while
 * canChangeScore is still set, and either incorrect outcome clears it.
 */
using UnityEngine;

public class BigRockTask : TaskObject
{
    [SerializeField]
    private DrawObjects drawObjects;
    bool moveBlastArea = false;

    public override void CreateObjects()
    {
        if (drawObjects != null)
        {
            // Replaces the inherited list outright; with no DrawObjects assigned, the existing
            // list is kept.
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

        moveBlastArea = false;
        DialogueManager.Instance.StartSmallDialogue(CorrectDialogue, true);
    }

    public override void ExecuteIncorrect1()
    {
        canChangeScore = false;
        // Only this outcome sets moveBlastArea; the other two clear it.
        moveBlastArea = true;
        TaskHistoryManager.Instance.AddNewTask(this, 2, false, gameObject);
        DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[0]);
    }

    public override void ExecuteIncorrect2()
    {
        canChangeScore = false;
        moveBlastArea = false;
        TaskHistoryManager.Instance.AddNewTask(this, 3, false, gameObject);
        DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[1]);
    }

}
