/*
 * A task whose answer buttons are shuffled at Start. Answer 1 is right: it scores 10 only if no
 * wrong answer came first, and hands the task to the scene's ExcavatorNavMesh. ExecuteTaskDelayed
 * then completes the task on the ground: dust and activation at each object in taskObjectList,
 * deselection, disabled colliders and hidden highlights.
 */
using UnityEngine;

public class TurvavalliTask : TaskObject
{
	private void Start()
	{
		RandomizeButtonOrder();
	}

	public override void ExecuteCorrect()
	{
		TaskManager.Instance.TaskMode = TaskMode.None; //Voidaan valita tehtävä uudelleen
		TaskMode = TaskMode.None;
		HasBeenAnsweredCorrectly = true;
		
		TaskHistoryManager.Instance.AddNewTask(this, 1, true, gameObject);

		if (canChangeScore)
		{
			ScoreManager.Instance.AddScore(10);
			canChangeScore = false;
		}

		DialogueManager.Instance.StartSmallDialogue(CorrectDialogue, true);
		// FindObjectOfType takes the first ExcavatorNavMesh it finds, so the scene needs one.
		FindObjectOfType<ExcavatorNavMesh>().AddTaskObject(this);

	}

	public override void ExecuteIncorrect1()
	{
		TaskManager.Instance.TaskMode = TaskMode.None;
		TaskMode = TaskMode.None;

		TaskHistoryManager.Instance.AddNewTask(this, 2, false, gameObject);
		// A wrong answer forfeits the score for any later right answer.
		canChangeScore = false;

		DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[0]);

	}

	public override void ExecuteIncorrect2()
	{
		TaskManager.Instance.TaskMode = TaskMode.None;
		TaskMode = TaskMode.None;

		TaskHistoryManager.Instance.AddNewTask(this, 3, false, gameObject);
		canChangeScore = false;

		DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[1]);

	}

	public override void ExecuteTaskDelayed()
	{
		CompletedCorrectly = true;

		for (int i = 0; i < taskObjectList.Count; i++)
		{
			GameObject taskObject = taskObjectList[i];
			ParticlePool.Instance.CreateParticle(taskObject.transform.position, Vector3.one * 1.5f, ParticlePool.ParticleType.Dust);
			taskObject.SetActive(true);
		}
		DeselectObject();
		// Disabling every collider on this object keeps it from being picked again.
		Collider[] col = GetComponents<Collider>();
		foreach (Collider c in col)
		{
			c.enabled = false;
		}
		foreach (HighlightableObject h in highlightableObjects)
		{
			h.gameObject.SetActive(false);
		}
	}
}
