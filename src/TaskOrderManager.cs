/*
 * Enforces the order in which tasks may be answered, in three stages: road tasks, pit tasks and
 * pit-bottom tasks. StartOrderManager makes the first road entry the target. GetTargetTask tells
 * callers whether a task may be answered now and plays a wrong-order dialogue if not.
 * SetNextTarget moves the target and the stage forward. Start flattens the three lists into one
 * order list, which SetNextTarget scans to keep CompletedCount at the first unfinished non-bluff
 * task. It is a scene singleton: a second instance destroys its own GameObject in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskOrderManager : MonoBehaviour
{
    private static TaskOrderManager instance;
    TaskOrder targetTask;
    [SerializeField]
    List<TaskOrder> roadTaskOrderList = new List<TaskOrder>();
    List<TaskObject> taskObjectOrderList = new List<TaskObject>();
    [SerializeField]
    List<TaskOrder> pitTaskOrderList = new List<TaskOrder>();
    [SerializeField]
    List<TaskOrder> pitBottonTaskOrderList = new List<TaskOrder>();
    /// <summary>
    /// Stages only move forward: roadTask, then pitTask, then pitBottomTask.
    /// </summary>
    TaskOrderState currentState = TaskOrderState.roadTask;

    [SerializeField]
    Dialogue checkRoadTasksDialogue;
    [SerializeField]
    Dialogue checkPitTasksDialogue;
    [SerializeField]
    Dialogue checkRestTasksDialogue;
    [SerializeField]
    Dialogue lastTaskDialogue;

    public List<TaskObject> TaskObjectOrderList { get => taskObjectOrderList; set => taskObjectOrderList = value; }

    /// <summary>
    /// Exposed as CompletedCount: the index of the first unfinished non-bluff task in the order
    /// list, which equals the number done when tasks are finished in order.
    /// </summary>
    int nextTargetId = 0;

    public int CompletedCount
    {
        get => nextTargetId;
        set => nextTargetId = value;
    }

    public static TaskOrderManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != null)
        {
            // Destroys the whole GameObject, along with any other components on it.
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        // Appended in stage order, so indices in the order list run through road, then pit, then
        // pit-bottom tasks.
        for (int i = 0; i < roadTaskOrderList.Count; i++)
        {
            TaskObjectOrderList.Add(roadTaskOrderList[i].TaskObject);
        }
        for (int i = 0; i < pitTaskOrderList.Count; i++)
        {
            TaskObjectOrderList.Add(pitTaskOrderList[i].TaskObject);
        }
        for (int i = 0; i < pitBottonTaskOrderList.Count; i++)
        {
            TaskObjectOrderList.Add(pitBottonTaskOrderList[i].TaskObject);
        }
    }

    public void StartOrderManager()
    {
        if (checkRoadTasksDialogue != null)
        {
            DialogueManager.Instance.StartSmallDialogue(checkRoadTasksDialogue, false);
        }
        // Needs at least one road entry.
        targetTask = roadTaskOrderList[0];
    }

    public bool GetTargetTask(TaskObject taskObject)
    {
        // A mandatory target accepts only its own task; any other task plays the target's
        // wrong-order dialogue and gets false.
        if (targetTask != null && targetTask.MandatoryOrder)
        {
            if (targetTask.TaskObject == taskObject)
            {
                return true;
            }
            else
            {
                DialogueManager.Instance.StartDialogueSingle(targetTask.WrongAnswerDialogue);
            }
        }
        else
        {
            // With no target, or one that is not mandatory, only pit entries are checked. A
            // non-mandatory pit task is accepted, a mandatory one plays its dialogue and is
            // refused, and a task found in no pit entry is refused silently; for example, a road
            // task under a non-mandatory road target returns false.
            for (int i = 0; i < pitTaskOrderList.Count; i++)
            {
                if (taskObject == pitTaskOrderList[i].TaskObject)
                {
                    if (!pitTaskOrderList[i].MandatoryOrder)
                    {
                        return true;
                    }
                    else
                    {
                        DialogueManager.Instance.StartDialogueSingle(pitTaskOrderList[i].WrongAnswerDialogue);
                    }
                }
            }
        }
        return false;
    }

    public void SetNextTarget()
    {
        if (currentState == TaskOrderState.roadTask)
        {
            // The increment is overwritten by the sync loop at the end.
            nextTargetId++;
            // Makes the first road entry not yet completed correctly the new target.
            for (int i = 0; i < roadTaskOrderList.Count; i++)
            {
                if (!roadTaskOrderList[i].TaskObject.CompletedCorrectly)
                {
                    if (i + 1 <= roadTaskOrderList.Count)
                    {
                        targetTask = roadTaskOrderList[i];
                        break;
                    }
                }
            }

            // Once every road task is complete, the stage moves to pit tasks with the first pit
            // entry as the target.
            if (roadTaskOrderList.Find(x => !x.TaskObject.CompletedCorrectly) == null)
            {
                targetTask = pitTaskOrderList[0];
                currentState = TaskOrderState.pitTask;
                DialogueManager.Instance.StartSmallDialogue(checkPitTasksDialogue, false);
            }
        }
        else if (currentState == TaskOrderState.pitTask)
        {
            // Runs only on the first pit-stage call, while the target is still the first pit
            // entry; the null set below makes later calls skip it.
            if (targetTask == pitTaskOrderList[0])
            {
                DialogueManager.Instance.StartDialogueSingle(checkRestTasksDialogue);
            }
            // exclude bluff object
            if (pitTaskOrderList.Find(x => !x.TaskObject.BluffObject && !x.TaskObject.CompletedCorrectly) == null)
            {
                // Entering the last stage targets the first pit-bottom entry; later calls pick the
                // first unfinished entry.
                targetTask = pitBottonTaskOrderList[0];
                currentState = TaskOrderState.pitBottomTask;
                DialogueManager.Instance.StartDialogueSingle(lastTaskDialogue);

            } else
            {
                // A null target sends GetTargetTask to its pit-list check, so pit tasks can then
                // be done in any order unless one is marked mandatory.
                targetTask = null;
            }
        }
        else
        {
            // The same first-unfinished search as in the road stage; if all are done, the target
            // stays unchanged.
            for (int i = 0; i < pitBottonTaskOrderList.Count; i++)
            {
                if (!pitBottonTaskOrderList[i].TaskObject.CompletedCorrectly)
                {
                    if (i + 1 <= pitBottonTaskOrderList.Count)
                    {
                        targetTask = pitBottonTaskOrderList[i];
                        break;
                    }
                }
            }
        }

        // sync targetIndex with task list, in case the order changed. With every task done it is
        // the list's count.
        nextTargetId = taskObjectOrderList.Count;
        // For example, an order list of [finished road task, unfinished bluff, unfinished pit
        // task] gives 2, because the bluff entry is skipped.
        for (int i = 0; i < taskObjectOrderList.Count; i++)
        {
            if (!taskObjectOrderList[i].CompletedCorrectly && !taskObjectOrderList[i].BluffObject)
            {
                nextTargetId = i;
                break;
            }
        }
    }
}
