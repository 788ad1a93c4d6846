/*
 * Acts as a scene-wide singleton that gathers every TaskObject, sorts them by phase and moves the
 * game through its phases as tasks are finished. Start raises ChangeObjectLocations and then runs
 * PhaseChanged, which for PreBlast collects the tasks and enables only the pre-blast ones. Each
 * TaskObject whose CompletedCorrectly becomes true calls TaskCompleted, which checks the current
 * phase's non-bluff tasks and, when all are done, advances the phase and raises the matching
 * static event. Setting CurrentPhase to PostBlast swaps which task set is enabled, enables player
 * controls and starts the TaskOrderManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class TaskManager : MonoBehaviour
{
    [SerializeField]
    TaskMode _taskMode = TaskMode.None;
    private List<TaskObject> _tasksPreBlast = new List<TaskObject>();
    private List<TaskObject> _tasksPostBlast = new List<TaskObject>();
    private List<TaskObject> _completedTasks = new List<TaskObject>();
    private TaskObject selectedTask;
    private TaskObject highlightedTask;
    private GameObject selectedObject;
    private static TaskManager instance = null;
    private bool _preBlastPhaseDone = false;
    private bool _postBlastPhaseDone = false;
    private TaskPhase _currentPhase = TaskPhase.PreBlast;

    public static UnityAction PreBlastTasksStarted;
    public static UnityAction PreBlastTasksCompleted;
    public static UnityAction PostBlastPhaseStarted;
    public static UnityAction PostBlastTasksCompleted;
    public static UnityAction<TaskMode> ChangeTaskAction;
    public static UnityAction ChangeObjectLocations;
    public static UnityAction GetTaskObjectFinishedAction;


    public TaskObject SelectedTaskObject { get => selectedTask; set => selectedTask = value; }
    public TaskObject HighlightedTask { get => highlightedTask; set => highlightedTask = value; }
    public GameObject SelectedObject { get => selectedObject; set => selectedObject = value; }
    public List<TaskObject> PreBlastTasks { get => _tasksPreBlast; }
    public List<TaskObject> PostBlastTasks { get => _tasksPostBlast; }
    public List<TaskObject> CompletedTasks { get => _completedTasks; }

    /// <summary>
    /// The setter runs PhaseChanged on every assignment, even for an unchanged value; assigning
    /// PreBlast calls GetTasks, which appends to the lists without clearing them.
    /// </summary>
    public TaskPhase CurrentPhase
    {
        get
        {
            return _currentPhase;
        }
        set
        {
            _currentPhase = value;
            PhaseChanged();
        }
    }

    public static TaskManager Instance
    {
        get
        {
            return instance;
        }
    }

    public TaskMode TaskMode
    {
        get => _taskMode;
        set
        {
            _taskMode = value;
            // Null-conditional, so a change with no subscribers only stores the value.
            ChangeTaskAction?.Invoke(value);
        }
    }

    public bool PreBlastPhaseDone
    {
        get => _preBlastPhaseDone;
    }

    public bool PostBlastPhaseDone
    {
        get => _postBlastPhaseDone;
    }


    /// <summary>
    /// The first TaskManager to wake claims the static instance, and any later one destroys its own
    /// GameObject; Destroy takes effect at the end of the frame, so the rest of this method still
    /// runs.
    /// </summary>
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != null)
        {
            Destroy(this.gameObject);
        }

        highlightedTask = null;
        selectedTask = null;
    }

    private void Start()
    {
        // Runs after every Awake, so the TaskObjects exist when GetTasks searches for them; the
        // phase set in the inspector picks what gets enabled. Object locations are drawn first.
        ChangeObjectLocations?.Invoke();
        PhaseChanged();
    }

    /// <summary>
    /// Get all TaskObjects in the scene.
    /// </summary>
    private void GetTasks()
    {
        var taskArray = FindObjectsOfType<TaskObject>();
        for (int i = 0; i < taskArray.Length; i++)
        {
            if (taskArray[i]._taskPhase == TaskPhase.PreBlast)
            {
                _tasksPreBlast.Add(taskArray[i]);
            }
            else
            {
                _tasksPostBlast.Add(taskArray[i]);
            }
        }
        GetTaskObjectFinishedAction?.Invoke();
    }

    /// <summary>
    /// Keeps _completedTasks in step with each task's flag; the Contains checks stop a task from
    /// being added twice or removed when absent.
    /// </summary>
    private void CheckTasks(List<TaskObject> taskList)
    {
        foreach (TaskObject task in taskList)
        {
            if (task.CompletedCorrectly && !_completedTasks.Contains(task))
            {
                _completedTasks.Add(task);
            }
            else if (!task.CompletedCorrectly && _completedTasks.Contains(task))
            {
                _completedTasks.Remove(task);
            }
        }
    }

    /// <summary>
    /// Bluff objects never hold a phase back. An empty list, or one holding only bluffs, returns
    /// true. Example: three tasks, one an unfinished bluff and two completed, gives true.
    /// </summary>
    private bool CheckIfAllTasksCompleted(List<TaskObject> taskList)
    {
        var taskObjectsWithoutBluffTasks = taskList.FindAll(x => !x.BluffObject);
        for (int i = 0; i < taskObjectsWithoutBluffTasks.Count; i++)
        {
            if (!taskObjectsWithoutBluffTasks[i].CompletedCorrectly)
            {
                return false;
            }
        }

        return true;
    }

    private void PhaseChanged()
    {
        // Explosion and Completed have no branch, so switching to them only stores the value.
        if (CurrentPhase == TaskPhase.PreBlast)
        {
            GetTasks();
            EnableAndDisableTaskObjects(true);
        }
        else if (CurrentPhase == TaskPhase.PostBlast)
        {
            EnableAndDisableTaskObjects(false);
            // This branch depends on the GameManager and TaskOrderManager singletons existing by
            // the time PostBlast is set.
            GameManager.Instance.EnablePlayerControls();
            PostBlastPhaseStarted?.Invoke();
            TaskOrderManager.Instance.StartOrderManager();
        }
    }

    /// <summary>
    /// With true, pre-blast tasks are enabled and post-blast tasks are hidden and disabled; with
    /// false it is the reverse. HideObjects runs only on the side being switched off. A disabled
    /// component stops getting FixedUpdate and LateUpdate calls.
    /// </summary>
    private void EnableAndDisableTaskObjects(bool preBlast)
    {
        for (int i = 0; i < _tasksPreBlast.Count; i++)
        {
            if (!preBlast)
            {
                _tasksPreBlast[i].HideObjects();
            }
            _tasksPreBlast[i].enabled = preBlast;
        }
        for (int i = 0; i < _tasksPostBlast.Count; i++)
        {
            bool enable = !preBlast;
            if (!enable)
            {
                _tasksPostBlast[i].HideObjects();
            }
            _tasksPostBlast[i].enabled = enable;
        }
    }

    /// <summary>
    /// Deselection runs before the reference is cleared; the reset of TaskMode goes through its
    /// setter, so ChangeTaskAction fires even when nothing was selected.
    /// </summary>
    public void ResetSelectedTaskObjectDataAndUI()
    {
        if(SelectedTaskObject != null)
        {
            SelectedTaskObject.DeselectObject();
            SelectedTaskObject.DeselectTargetObjects();
            SelectedTaskObject = null;
        }
        SelectedObject = null;
        TaskMode = TaskMode.None;
    }

    /// <summary>
    /// Get the amount of tasks during pre-blast.
    /// </summary>
    public int GetPreBlastTaskCount()
    {
        var count = 0;
        for (int i = 0; i < _tasksPreBlast.Count; i++)
        {
            var task = _tasksPreBlast[i];
            if (task.BluffObject)
            {
                continue;
            }
            count++;
        }
        return count;
    }

    /// <summary>
    /// Get the amount of tasks during post-blast
    /// </summary>
    public int GetPostBlastTaskCount()
    {
        var count = 0;
        for (int i = 0; i < _tasksPostBlast.Count; i++)
        {
            var task = _tasksPostBlast[i];
            if (task.BluffObject)
            {
                continue;
            }
            count++;
        }
        return count;
    }

    /// <summary>
    /// Reached from the TaskObject.CompletedCorrectly setter. The phase is switched before the
    /// completion event fires, so listeners already see the new phase.
    /// </summary>
    public void TaskCompleted()
    {
        if (CurrentPhase == TaskPhase.PreBlast)
        {
            _preBlastPhaseDone = CheckIfAllTasksCompleted(_tasksPreBlast);
            if (_preBlastPhaseDone)
            {
                CurrentPhase = TaskPhase.Explosion;
                PreBlastTasksCompleted?.Invoke();
            }
        }
        else if (CurrentPhase == TaskPhase.PostBlast)
        {
            _postBlastPhaseDone = CheckIfAllTasksCompleted(_tasksPostBlast);
            if (_postBlastPhaseDone)
            {
                CurrentPhase = TaskPhase.Completed;
                PostBlastTasksCompleted?.Invoke();
            }
            else
            {
                // While post-blast work remains, each completion moves the order manager on to its
                // next target.
                TaskOrderManager.Instance.SetNextTarget();
            }
        }
        // Runs on every call, whatever the phase and whether or not it advanced.
        HintSystem.Instance.ResetTimer();
    }
}
