/*
 * Moves the workers in taskObjectList according to the answer, then judges the result as they
 * arrive. A right answer scatters them around _correctPos and scores. The wrong answers either
 * stop them, only play a dialogue, or send them all to _incorrectCliffPos. CheckWorkers counts
 * arrivals from Worker's static event: before a right answer, the last arrival plays the third
 * incorrect dialogue and warps everyone back; after one, an arrival marks the task complete.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

public class WorkerTask : TaskObject
{
	[SerializeField] Transform _correctPos;
	[SerializeField] Transform _incorrectContainerPos;
	[SerializeField] Transform _incorrectCliffPos;

	private void OnEnable()
	{
		Worker.AtTheDestinationAction += CheckWorkers;
	}

	private void OnDisable()
	{
		Worker.AtTheDestinationAction -= CheckWorkers;
	}


	public override void ExecuteCorrect()
	{
		HasBeenAnsweredCorrectly = true;

		foreach (GameObject workerObj in taskObjectList)
		{
			Worker worker = workerObj.GetComponent<Worker>();

			// Offsets span −5 to 5 units on x and z, so the workers spread out instead of sharing
			// one spot.
			worker.TargetPos = _correctPos.position + new Vector3(UnityEngine.Random.Range(-1f, 1f), 0, UnityEngine.Random.Range(-1f, 1f)) * 5; // berm workers spots
			worker.MovingToTarget = true;
		}

		if (canChangeScore)
		{
			ScoreManager.Instance.AddScore(10);
			canChangeScore = false;
		}

		TaskHistoryManager.Instance.AddNewTask(this, 1, true, gameObject);
		DialogueManager.Instance.StartSmallDialogue(CorrectDialogue, true);
		
	}

	public override void ExecuteIncorrect1()
	{
		TaskHistoryManager.Instance.AddNewTask(this, 2, false, gameObject);
		canChangeScore = false;
		foreach (GameObject workerObj in taskObjectList)
		{
			Worker worker = workerObj.GetComponent<Worker>();
			// Also halts any workers still walking from an earlier answer.
			worker.MovingToTarget = false;
		}
		DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[0]);
	}

	public override void ExecuteIncorrect2()
	{
		canChangeScore = false;
		DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[1]);
		TaskHistoryManager.Instance.AddNewTask(this, 3, false, gameObject);
	}

	public override void ExecuteIncorrect3()
	{
		TaskHistoryManager.Instance.AddNewTask(this, 4, false, gameObject);
		canChangeScore = false;
		foreach (GameObject workerObj in taskObjectList)
		{
			Worker worker = workerObj.GetComponent<Worker>();
			worker.TargetPos = _incorrectCliffPos.position;
			worker.MovingToTarget = true;
		}
	}

	/// <summary>
	/// Arrivals counted since the last reset; with three workers, the third arrival triggers the
	/// reset and sets this back to 0.
	/// </summary>
	int count = 0;
	void CheckWorkers()
	{

		if (!HasBeenAnsweredCorrectly)
		{
			count++;

			if (count == taskObjectList.Count)
			{
				DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[2]);

				foreach (GameObject workerObj in taskObjectList)
				{
					Worker worker = workerObj.GetComponent<Worker>();
					worker.ResetPosition();
				}
				count = 0;
			}
		}
		else
		{
			// After a right answer, any single arrival from any worker completes the task.
			CompletedCorrectly = true;

		}
		
	}
}
