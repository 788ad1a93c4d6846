/*
 * Plays this scene's dialogues: the intro set starts in Start, and TaskManager's static phase and
 * task-mode events trigger the other dialogues through DialogueManager. Handlers are added in
 * OnEnable and removed in OnDisable so a disabled or destroyed component stays off those static
 * events.
 */
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// This class is for dialogues of specific scene
/// </summary>
public class SceneDialogues : MonoBehaviour
{
    [SerializeField] private Dialogue[] gameIntroDialogues;
    [SerializeField] private Dialogue firstHalfCompleteDialogue;
    [SerializeField] private Dialogue secondHalfStartDialogue;
    [SerializeField] private Dialogue secondHalfEndDialogue;
    [SerializeField] private Dialogue dragAndDropDialogue;

    private void Start()
    {
        // Runs once when the scene starts, after OnEnable has subscribed.
        DialogueManager.Instance.StartDialogueMultiple(gameIntroDialogues);
    }

    private void OnEnable()
    {
        TaskManager.PreBlastTasksCompleted += FirstHalfEnded;
        TaskManager.PostBlastPhaseStarted += SeconHalfStarted;
        TaskManager.PostBlastTasksCompleted += SecondHalfEnded;
        TaskManager.ChangeTaskAction += TaskChanged;
    }

    private void OnDisable()
    {
        TaskManager.PreBlastTasksCompleted -= FirstHalfEnded;
        TaskManager.PostBlastPhaseStarted -= SeconHalfStarted;
        TaskManager.PostBlastTasksCompleted -= SecondHalfEnded;
        TaskManager.ChangeTaskAction -= TaskChanged;
    }


    private void FirstHalfEnded()
    {
        // Each phase event plays one single dialogue.
        DialogueManager.Instance.StartDialogueSingle(firstHalfCompleteDialogue);
    }

    private void SeconHalfStarted()
    {
        DialogueManager.Instance.StartDialogueSingle(secondHalfStartDialogue);
    }

    private void SecondHalfEnded()
    {
        DialogueManager.Instance.StartDialogueSingle(secondHalfEndDialogue);
    }

    private void TaskChanged(TaskMode taskMode)
    {
        // Only the switch into Move mode shows the drag-and-drop small dialogue; other modes are
        // ignored.
        if (taskMode == TaskMode.Move)
        {
            DialogueManager.Instance.StartSmallDialogue(dragAndDropDialogue, true);
        }
    }
}
