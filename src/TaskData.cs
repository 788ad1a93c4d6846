/*
 * A serializable holder for a task reference, a task number, a correctness flag and a list of
 * related game objects.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TaskData
{
    /// <summary>
    /// These fields are private and have no SerializeField, so Unity's serializer does not store
    /// them despite the class attribute.
    /// </summary>
    private TaskObject taskObject;
    public TaskObject TaskObject
    {
        get { return taskObject; }
        set { taskObject = value; }
    }
    private int taskNumber;
    public int TaskNumber
    {
        get { return taskNumber; }
        set { taskNumber = value; }
    }
    private bool correctAnswer;
    public bool CorrectAnswer
    {
        get { return correctAnswer; }
        set { correctAnswer = value; }
    }
    private List<GameObject> taskGameObjectList;

    public List<GameObject> TaskGameObjectList { get => taskGameObjectList; set => taskGameObjectList = value; }
}
