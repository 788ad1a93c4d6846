using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Rock-moving task that takes over its button setup and task objects from BigRockTask on the same
/// GameObject. When the post-blast phase starts, it swaps its targets for the objects DrawObjects
/// created and collects the rigidbodies and highlightable objects among its children. A correct
/// answer switches this task and the TaskManager into Move mode and targets object 0.
/// TaskMoveCompleted then records the success.
/// </summary>
public class BigrocksPostblast : TaskObject
{
    [SerializeField] DrawObjects drawObjects;
    BigRockTask _bigRockTask;

    void Start()
    {
        _bigRockTask = GetComponent<BigRockTask>();
        // GetComponent needs a BigRockTask on this same GameObject.
        taskObjectList = _bigRockTask.TaskObjectList;
        RandomizeButtonOrder();
    }

    private void OnEnable()
    {
        TaskManager.PostBlastPhaseStarted += ActivateObjects;
    }
    private void OnDisable()
    {
        TaskManager.PostBlastPhaseStarted -= ActivateObjects;
    }
    private void ActivateObjects()
    {
        // Without an assigned DrawObjects, the list taken in Start stays in use.
        if(drawObjects != null)
        {
            TaskObjectList = drawObjects.CreatedObjects;
            RigidBodys = GetComponentsInChildren<Rigidbody>();
            highlightableObjects = GetComponentsInChildren<HighlightableObject>();
        }
    }

    public override void TaskMoveCompleted()
    {
        TaskHistoryManager.Instance.AddNewTask(this, 1, true, gameObject);
        DialogueManager.Instance.StartSmallDialogue(CorrectDialogue, true);
        CompletedCorrectly = true;
    }

    public override void ExecuteCorrect()
    {
        // Once the move has completed, further correct answers do nothing.
        if(CompletedCorrectly)
        {
            return;
        }
        TaskManager.Instance.TaskMode = TaskMode.Move;
        this.TaskMode = TaskMode.Move;
        HasBeenAnsweredCorrectly = true;

        if (canChangeScore)
        {
            ScoreManager.Instance.AddScore(10);
            canChangeScore = false;
        }

        ChangeCurrentTargetObject(0);
    }

    public override void ExecuteIncorrect1()
    {
        TaskManager.Instance.TaskMode = TaskMode.None;
        this.TaskMode = TaskMode.None;
        canChangeScore = false;
        TaskHistoryManager.Instance.AddNewTask(this, 2, false, gameObject);
        DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[0]);
        // An incorrect answer leaves Move mode, forfeits points and clears the current target
        // selection.
        DeselectTargetObjects();
    }
}
