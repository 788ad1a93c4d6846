using UnityEngine;

/// <summary>
/// Shows the hint of one open task as a small dialogue after the player has spent 30 s without
/// finishing it.
/// </summary>
public class HintSystem : MonoBehaviour
{
    // Taskin ohje näkyy noin tällä tuntumasta.
    private float _hintTime = 30f;

    private float _hintTimer;

    private TaskObject task;

    private Dialogue hintDialogue;

    // Singleton
    private static HintSystem _instance;

    // Getterit
    public static HintSystem Instance { get => _instance; }
    public TaskObject SelectedTask { get => task; }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else
        {
            // Only this component is removed here; the Awake subscription below still runs for the
            // duplicate, and OnDestroy takes it back.
            Destroy(this);
        }

        TaskObject.OnTaskCompleted += TaskCompleted;
    }

    private void OnDestroy()
    {
        TaskObject.OnTaskCompleted -= TaskCompleted;
    }

    private void Start()
    {
        hintDialogue = ScriptableObject.CreateInstance<Dialogue>();
        hintDialogue.Entries = new DialogueInfo[1];
    }

    private void Update()
    {
        if(GameManager.Instance.gamePaused)
        {
            // Pausing resets the countdown, so the full wait starts again after unpausing.
            _hintTimer = 0.0f;
            return;
        }

        // Jos tehtävä, jota on katselemassa, pitää valita täysin uusi.
        if (IsTaskInvalidForHint(task))
        {
            task = GetTaskObject();
        }

        
        _hintTimer += Time.deltaTime;

        // Jos on kulunut tarpeeksi
        if(_hintTimer >= _hintTime)
        {
            // GetTaskObject returns null if the phase is neither PreBlast nor PostBlast; then
            // nothing is shown.
            if (task != null)
            {
                hintDialogue.Entries[0].Dialogue = task.TaskHint;
                DialogueManager.Instance.StartSmallDialogue(hintDialogue, true);
            }
            _hintTimer = 0.0f;
        }
    }

    // Valitaan uusi taski
    public void SelectNewHint()
    {
        task = GetTaskObject();
    }

    // Valitaan tehtävä listasta
    private TaskObject GetTaskObject()
    {
        TaskObject newTask = null;

        // Katsotaan kummassa vaiheessa on.
        if (TaskManager.Instance.CurrentPhase == TaskPhase.PreBlast)
        {
            // Before the blast the pick is random; after it, the hint always follows the next task
            // in the set order.
            int index = Random.Range(0, TaskManager.Instance.PreBlastTasks.Count);
            newTask = TaskManager.Instance.PreBlastTasks[index];
        }
        else if (TaskManager.Instance.CurrentPhase == TaskPhase.PostBlast)
        {
            // Index is the number of completed tasks; once every task in the list is done there is
            // none to hint.
            int index = TaskOrderManager.Instance.CompletedCount;
            if (index < TaskOrderManager.Instance.TaskObjectOrderList.Count)
                newTask = TaskOrderManager.Instance.TaskObjectOrderList[index];
        }


        return newTask;
    }

    public bool IsTaskInvalidForHint(TaskObject task)
    {
        if (task == null || task.HasBeenAnsweredCorrectly || task.BluffObject)
            return true;

        return false;
    }

    public void ResetTimer()
    {
        _hintTimer = 0f;
    }

    /// <summary>
    /// Completing any task restarts the countdown and hides the hint on screen.
    /// </summary>
    public void TaskCompleted()
    {
        ResetTimer();
        DialogueManager.Instance.HideSmallDialogue();
    }
}
