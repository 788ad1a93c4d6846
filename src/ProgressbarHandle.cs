/*
 * One handle on the progress bar. It holds the task object it stands for and whether that task is
 * done, and it plays animator triggers for answer state and hover. It also raises static events so
 * TaskProgressPanel can show details for the hovered task.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class ProgressbarHandle : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private Animator animator;

    private string animationStateWrongAnswer = "Disabled";
    private string animationStateRightAnswer = "Pressed";
    /// <summary>
    /// This trigger replays on pointer exit. ChangeHandleColor replaces it, so after an answer the
    /// handle returns to the right or wrong state instead of the normal one.
    /// </summary>
    private string animationStateCurrent = "Normal";
    private string animationStateHiglighted = "Highlighted";

    private TaskObject taskObject;
    private bool taskIsReady = false;

    // Handle selected
    public static UnityAction<TaskObject, Vector3> ShowTaskProgressEvent;
    public static UnityAction HideTaskProgressEvent;

    public TaskObject TaskObject
    {
        get
        {
            return taskObject;
        }
        set
        {
            taskObject = value;
        }
    }

    public bool TaskIsReady
    {
        get
        {
            return taskIsReady;
        }
        set
        {
            taskIsReady = value;
        }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Unbound handles ignore hover, so no details panel opens for tasks not yet answered.
        if (taskObject != null)
        {
            // Local position is sent so the panel can line up horizontally with this handle.
            Vector3 position = transform.localPosition;
            ShowTaskProgressEvent?.Invoke(taskObject, position);
            animator.SetTrigger(animationStateHiglighted);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (taskObject != null)
        {
            HideTaskProgressEvent?.Invoke();
            animator.SetTrigger(animationStateCurrent);
        }
    }

    // change the animationstate based on the answer
    public void ChangeHandleColor(bool state)
    {
        if (state)
        {
            animationStateCurrent = animationStateRightAnswer;
        }
        else
        {
            animationStateCurrent = animationStateWrongAnswer;
        }

        animator.SetTrigger(animationStateCurrent);
    }
}
