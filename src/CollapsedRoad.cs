using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Collapsed road whose first child MeshRenderer HideObjects hides and the post-blast event shows
/// again. A correct answer scores once, logs history and hands this task to the scene's
/// ExcavatorNavMesh. ExecuteTaskDelayed then completes the task, spawns dust and deactivates the
/// road.
/// </summary>
public class CollapsedRoad : TaskObject
{
    private void OnEnable()
    {
        TaskManager.PostBlastPhaseStarted += ActivateObjects;
    }
    private void OnDisable()
    {
        TaskManager.PostBlastPhaseStarted -= ActivateObjects;
    }

    MeshRenderer mr;
    bool _isVisible;
    private void ActivateObjects()
    {
        _isVisible = true;
        // mr is assigned only in HideObjects, so HideObjects must run before the post-blast event
        // fires.
        mr.enabled = true;
    }

    public override void HideObjects()
    {
        mr = GetComponentInChildren<MeshRenderer>();
        mr.enabled = false;
    }

    public override void ExecuteCorrect()
    {
        //correct
        TaskManager.Instance.TaskMode = TaskMode.None;
        HasBeenAnsweredCorrectly = true;

        TaskHistoryManager.Instance.AddNewTask(this, 1, true, gameObject);

        if (canChangeScore)
        {
            ScoreManager.Instance.AddScore(10);
            canChangeScore = false;
        }

        DialogueManager.Instance.StartSmallDialogue(CorrectDialogue, true);

        // FindObjectOfType returns the first active ExcavatorNavMesh in the scene.
        FindObjectOfType<ExcavatorNavMesh>().AddTaskObject(this);
    }

    public override void ExecuteIncorrect1()
    {
        //incorrect
        TaskManager.Instance.TaskMode = TaskMode.None;
        TaskHistoryManager.Instance.AddNewTask(this, 2, false, gameObject);
        canChangeScore = false;
        DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[0]);
    }

    public override void ExecuteTaskDelayed()
    {
        CompletedCorrectly = true;
        // Dust is placed one unit off on each axis from the road, at scale 1.5.
        ParticlePool.Instance.CreateParticle(transform.position + Vector3.one, Vector3.one * 1.5f, ParticlePool.ParticleType.Dust);
        // Deactivating also runs OnDisable, which unsubscribes from the post-blast event.
        gameObject.SetActive(false);
    }
}
