/*
 * Keeps one list of task attempts, with one entry per combination of task, task number and answer,
 * each holding the game objects it was recorded for. AddNewTask either adds a new entry or appends
 * an unseen game object to an existing one. Each time something is added it raises the static
 * actions so listeners can refresh, but bluff tasks raise only the check-mark action. A later
 * duplicate instance destroys its whole game object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TaskHistoryManager : MonoBehaviour
{
    private static TaskHistoryManager instance = null;

    public static TaskHistoryManager Instance { get { return instance; } }

    [SerializeField]
    private List<TaskData> taskDataList = new List<TaskData>();

    public static UnityAction<TaskData> UpdateTaskDataAction;
    public static UnityAction<TaskData> UpdateCheckMarkAction;


    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public void AddNewTask(TaskObject taskObject, int taskNumber, bool correctAnswer, GameObject taskGameObject)
    {
        // An entry must match on task, number and answer all together, so the same task answered
        // both ways gets two entries.
        TaskData taskData = taskDataList.Find(x => x.TaskObject == taskObject
        && x.TaskNumber == taskNumber
        && x.CorrectAnswer == correctAnswer);

        if(taskData == null)
        {
            TaskData newTask = new TaskData();
            newTask.TaskObject = taskObject;
            newTask.TaskNumber = taskNumber;
            newTask.CorrectAnswer = correctAnswer;

            newTask.TaskGameObjectList = new List<GameObject>();
            newTask.TaskGameObjectList.Add(taskGameObject);

            taskDataList.Add(newTask);

            if (!taskObject.BluffObject)
            {
                UpdateTaskDataAction?.Invoke(newTask);
            }

            UpdateCheckMarkAction?.Invoke(newTask);

        }
        else
        {
            // Recording the same game object again changes nothing and raises no action.
            if (!taskData.TaskGameObjectList.Contains(taskGameObject))
            {
                taskData.TaskGameObjectList.Add(taskGameObject);

                if (!taskObject.BluffObject)
                {
                    UpdateTaskDataAction?.Invoke(taskData);
                }

                UpdateCheckMarkAction?.Invoke(taskData);
            }


        }
    }

    public List<TaskData> GetHistoryData(TaskObject taskObject)
    {
        // FindAll returns a new list, which is empty if the task has no entries.
        List<TaskData> taskList = taskDataList.FindAll(x => x.TaskObject == taskObject);

        return taskList;
    }

    public List<TaskData> GetHistoryData(TaskObject taskObject, GameObject taskGameObject)
    {
        List<TaskData> taskList = taskDataList.FindAll(x => x.TaskObject == taskObject);

        return taskList;
    }
}
