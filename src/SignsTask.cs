/*
 * Handles a sign that BlastObject knocks loose by making its rigidbody dynamic and pushing it.
 * After a correct answer in Move mode, TaskMoveCompleted marks completion once dragging has ended
 * with the sign's position inside target 0's collider bounds. Update then freezes the sign once it
 * is completed, upright and resting on the ground.
 */
using UnityEngine;

public class SignsTask : TaskObject
{
	/// <summary>
	/// Task to move the sign back to it's position after an explosion
	/// </summary>
    public override void TaskMoveCompleted()
    {
		if (_dragObject)
		{
			return;
		}
        if (TargetObjectList[0].ObjectCollider.bounds.Contains(transform.position) && !CompletedCorrectly)
        {
            CompletedCorrectly = true;
            DialogueManager.Instance.StartSmallDialogue(CorrectDialogue, true);
        }
    }

    private void Update()
    {
		if (TaskManager.Instance.SelectedTaskObject != this)
		{
			DeselectTargetObjects();
		}

		int layermask = ~LayerMask.GetMask("TargetObject");
		// Looks only 0.05 units below the sign and ignores the TargetObject layer, so the target
		// zone itself does not count as ground.
		bool hitGround = Physics.Raycast(transform.position, Vector3.down, 0.05f, layermask);
		// A dot product above 0.95 means the sign's up axis is within about 18 degrees of
		// vertical.
		if (Vector3.Dot(rb.rotation * Vector3.up, Vector3.up) > 0.95 && CompletedCorrectly && hitGround)
		{
			rb.constraints = RigidbodyConstraints.FreezeAll;
		}
    }

    public void BlastObject(Vector3 dir, float force)
	{
		// The force is scaled by a random factor from 5 to 15; with force 2 and factor 10 the push
		// is dir times 20, and the same vector is used as torque.
		float randomForce = Random.Range(5f, 15f);
		rb.isKinematic = false;
		rb.AddForce(dir * force * randomForce);
		rb.AddTorque(dir * force * randomForce);
	}

	
    public override void ExecuteCorrect()
    {
		TaskManager.Instance.TaskMode = TaskMode.Move;
        this.TaskMode = TaskMode.Move;

		TaskHistoryManager.Instance.AddNewTask(this, 1, true, gameObject);

		if (canChangeScore)
		{
			ScoreManager.Instance.AddScore(10);
			canChangeScore = false;
		}

		HasBeenAnsweredCorrectly = true;
		ChangeCurrentTargetObject(0);
    }

    public override void ExecuteIncorrect1()
    {
		TaskManager.Instance.TaskMode = TaskMode.None;
        this.TaskMode = TaskMode.None;
		canChangeScore = false;
		DeselectTargetObjects();
		DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[0]);
		TaskHistoryManager.Instance.AddNewTask(this, 2, false, gameObject);
    }
}
