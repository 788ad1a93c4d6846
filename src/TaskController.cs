/*
 * Finds which of its serialized tasks matches TaskManager's current phase. GetHighlightTaskObject
 * returns the first match in that phase whatever its state. GetTaskObject also requires the task
 * to be enabled and, outside the pre-blast phase, to be a bluff object or one that
 * TaskOrderManager accepts, so a call can start that manager's wrong-order dialogue.
 */
using System.Collections.Generic;
using UnityEngine;

public class TaskController : MonoBehaviour
{
    [SerializeField]
    List<TaskObject> taskObjects = null;

    public TaskObject GetHighlightTaskObject()
    {
        for (int i = 0; i < taskObjects.Count; i++)
        {
            if (taskObjects[i]._taskPhase == TaskManager.Instance.CurrentPhase)
            {
                return taskObjects[i];
            }
        }
        return null;
    }

    public TaskObject GetTaskObject()
    {
        for (int i = 0; i < taskObjects.Count; i++)
        {

            if (taskObjects[i]._taskPhase == TaskManager.Instance.CurrentPhase && taskObjects[i].enabled)
            {
                if (TaskManager.Instance.CurrentPhase == TaskPhase.PreBlast)
                {
                    if (taskObjects[i]._taskPhase == TaskManager.Instance.CurrentPhase && taskObjects[i].enabled)
                    {
                        return taskObjects[i];
                    }
                }
                else
                {
                    // BluffObject is checked first, so for a bluff object GetTargetTask is never
                    // called and no dialogue starts.
                    if (taskObjects[i].BluffObject || TaskOrderManager.Instance.GetTargetTask(taskObjects[i]))
                    {
                        return taskObjects[i];
                    }
                }
            }
        }
        // Null when no task in the list qualifies.
        return null;
    }
}
