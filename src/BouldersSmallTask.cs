using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Small boulders are hidden by HideObjects and shown again when the post-blast phase starts, by
/// toggling the GameObject of each inherited rigidbody. A correct answer only leaves task mode,
/// logs history, grants 10 points once and starts the dialogue; it moves nothing and does not set
/// CompletedCorrectly. A wrong answer logs history, forfeits points and shows the first incorrect
/// dialogue.
/// </summary>
public class BouldersSmallTask : TaskObject
{
    /// <summary>
    /// Never set or read.
    /// </summary>
    bool dropped = false;
    void Start()
    {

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
        SetBouldersActive(true);
    }

    private void SetBouldersActive(bool active)
    {
        foreach(Rigidbody rb in RigidBodys)
        {
            rb.gameObject.SetActive(active);
        }
    }

    private IEnumerator EnableCollider()
    {
        yield return new WaitForSeconds(1);
        foreach (Rigidbody rb in RigidBodys)
        {
            rb.GetComponent<Collider>().enabled = true;
        }
    }

    public override void HideObjects()
    {
        SetBouldersActive(false);
    }

    public override void ExecuteCorrect()
    {
        TaskManager.Instance.TaskMode = TaskMode.None;
        this.TaskMode = TaskMode.None;
        HasBeenAnsweredCorrectly = true;

        TaskHistoryManager.Instance.AddNewTask(this, 1, true, gameObject);

        if (canChangeScore)
        {
            ScoreManager.Instance.AddScore(10);
            canChangeScore = false;
        }

        DialogueManager.Instance.StartSmallDialogue(CorrectDialogue, true);
    }

    public override void ExecuteIncorrect1()
    {
        TaskManager.Instance.TaskMode = TaskMode.None;
        this.TaskMode = TaskMode.None;
        TaskHistoryManager.Instance.AddNewTask(this, 2, false, gameObject);
        // Clearing this means a later correct answer adds no score.
        canChangeScore = false;
        DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[0]);
    }
}
