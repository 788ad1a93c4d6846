/*
 * A test move task: trigger contacts with two colliders decide whether the object is in place.
 * Each answer sets TaskManager's mode and records an answer number in TaskHistoryManager.
 */
using UnityEngine;

public class TestTaskMove : TaskObject
{
	/// <summary>
	/// Testiversio siirtämistehtävästä. Collisioiden avulla tarkistetaan, onko kohde oikeassa paikassa.
	/// </summary>
	[SerializeField] Collider _correctCollider;
	[SerializeField] Collider _incorrectCollider;

	void OnTriggerEnter(Collider other)
	{
		// Only entering the correct collider sets completion; entering the incorrect one only logs
		// a message.
		if (other == _correctCollider)
		{
			Debug.Log("Oikeassa paikassa!");
			CompletedCorrectly = true;

		}
		else if (other == _incorrectCollider)
		{
			Debug.Log("Väärässä paikassa!");
		}
	}

	void OnTriggerExit(Collider other)
	{
		Debug.Log("Poistunut alueelta");
		// Leaving any collider logs a message, but only leaving the correct one clears completion.
		if (other == _correctCollider)
		{
			CompletedCorrectly = false;
		}

	}

	/// <summary>
	/// Answer numbers 1 to 4 stand for the correct answer and three wrong ones; only the second
	/// wrong answer sets the mode to None, the others set Move.
	/// </summary>
	public override void ExecuteCorrect()
	{
		TaskManager.Instance.TaskMode = TaskMode.Move;
		TaskHistoryManager.Instance.AddNewTask(this, 1, true, gameObject);
		Debug.LogError("OIKEA VASTAUS");
	}

	public override void ExecuteIncorrect1()
	{
		TaskManager.Instance.TaskMode = TaskMode.Move;
		TaskHistoryManager.Instance.AddNewTask(this, 2, false, gameObject);
		Debug.LogError("VÄÄRÄ VASTAUS");
	}

	public override void ExecuteIncorrect2()
	{
		TaskManager.Instance.TaskMode = TaskMode.None;

		TaskHistoryManager.Instance.AddNewTask(this, 3, false, gameObject);
		Debug.LogError("VÄÄRÄ VASTAUS");
	}
	public override void ExecuteIncorrect3()
	{
		TaskManager.Instance.TaskMode = TaskMode.Move;

		TaskHistoryManager.Instance.AddNewTask(this, 4, false, gameObject);
		Debug.LogError("VÄÄRÄ VASTAUS");
	}
}
