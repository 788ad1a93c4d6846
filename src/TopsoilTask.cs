/*
 * A topsoil task that is either real or a bluff, with even odds, decided in Awake. Its mesh stays
 * hidden until TaskManager raises PostBlastPhaseStarted, and then appears only when the task is
 * real. Which answer counts as right depends on BluffObject: answer 1 for a real object, answer 2
 * for a bluff. Score is given only when the first answer was right.
 */
using UnityEngine;

public class TopsoilTask : TaskObject
{
	[SerializeField] private GameObject topsoilMesh;

	private void Awake()
	{
		BluffObject =  Random.Range(0,2) == 0 ? true : false;
		topsoilMesh.SetActive(false);
	}

	private void OnEnable()
	{
		TaskManager.PostBlastPhaseStarted += ActivateObjects;
	}
	
	private void OnDisable()
	{
		TaskManager.PostBlastPhaseStarted -= ActivateObjects;
	}

	void ActivateObjects()
	{
		if (!BluffObject)
		{
			topsoilMesh.SetActive(true);
		}
	}
	

	public override void ExecuteCorrect()
	{
		if (!BluffObject)
		{
			HasBeenAnsweredCorrectly = true;
			CompletedCorrectly = true;
			TaskHistoryManager.Instance.AddNewTask(this, 1, true,gameObject);
			TaskManager.Instance.TaskMode = TaskMode.None;
			TaskMode = TaskMode.None;
			// Guards against scoring twice.
			if (canChangeScore)
			{
				ScoreManager.Instance.AddScore(10);
				canChangeScore = false;
			}

			DialogueManager.Instance.StartSmallDialogue(CorrectDialogue, true);
			// Hides this task object after a correct answer on real topsoil.
			gameObject.SetActive(false);

		}
		else
		{
			TaskHistoryManager.Instance.AddNewTask(this, 1, false, gameObject);
			// On a bluff, answer 1 is logged as wrong and plays the second incorrect dialogue.
			DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[1]);

		}
		// Any answer, right or wrong, closes scoring, so a later right answer scores nothing.
		canChangeScore = false;
	}

	public override void ExecuteIncorrect1()
	{
		if (!BluffObject)
		{
			TaskManager.Instance.TaskMode = TaskMode.None;
			TaskMode = TaskMode.None;

			TaskHistoryManager.Instance.AddNewTask(this, 2, false, gameObject);

			DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[0]);
		}
		else
		{
			// On a bluff, answer 2 is the correct one and scores as such.
			HasBeenAnsweredCorrectly = true;
			TaskManager.Instance.TaskMode = TaskMode.None;
			TaskMode = TaskMode.None;
			if (canChangeScore)
			{
				ScoreManager.Instance.AddScore(10);
			}
			TaskHistoryManager.Instance.AddNewTask(this, 2, true, gameObject);
			DialogueManager.Instance.StartSmallDialogue(CorrectDialogue, true);
			CompletedCorrectly = true;
		}
		canChangeScore = false;

	}
}
