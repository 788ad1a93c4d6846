using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Large boulders are hidden by HideObjects and shown again by the post-blast event. The first
/// correct answer launches each boulder with its collider off, plays a sound and restores the
/// colliders one second later. Every correct call also leaves task mode, marks the task complete,
/// logs history and starts the dialogue, and grants the 10 points once.
/// </summary>
public class BouldersLargeTask : TaskObject
{
    [SerializeField] AudioSource audio;

    void Start()
    {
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
        SetBouldersActive(true);
    }

    private void SetBouldersActive(bool active)
    {
        foreach (Rigidbody rb in RigidBodys)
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
        // This guard stops a boulder launch on a repeat call, but the steps below it still run on
        // every call.
        if(!CompletedCorrectly)
        {
            foreach (Rigidbody rb in RigidBodys)
            {
                // Colliders stay off while the boulders start moving; EnableCollider turns them
                // back on after one second.
                rb.GetComponent<Collider>().enabled = false;
                rb.isKinematic = false;
                // VelocityChange ignores mass, so each boulder gains 15 units/s along world
                // forward.
                rb.AddForce(Vector3.forward * 15f, ForceMode.VelocityChange);
                rb.AddTorque(Vector3.forward * 100);
            }
            audio.Play();
            StartCoroutine(EnableCollider());
        }



        TaskManager.Instance.TaskMode = TaskMode.None;
        this.TaskMode = TaskMode.None;
        HasBeenAnsweredCorrectly = true;
        CompletedCorrectly = true;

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
        // After a wrong answer, a later correct answer gives no points.
        canChangeScore = false;
        DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[0]);
    }
}
