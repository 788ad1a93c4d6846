/*
 * Lets the player close or open a set of barriers, with the required state set in the inspector.
 * ExecuteCorrect closes and ExecuteIncorrect1 opens, each driving every animator in
 * taskObjectList. The answer matching _needToClose scores once, completes the task and sets
 * _isDone, after which both methods return immediately. A mismatched answer still animates but
 * only logs a failed entry, so the player can switch.
 */
using UnityEngine;

public class FieldBarriersTask : TaskObject
{
	[SerializeField] private bool _needToClose;
	private bool _isDone = false;
	private bool _isClosed = false;
	
	private void DoAnimation()
	{
		for (int i = 0; i < taskObjectList.Count; i++)
		{
			var anim = taskObjectList[i].GetComponent<Animator>();
			// Objects without an Animator are skipped rather than throwing.
			if (anim != null)
			{
				anim.SetBool("isClosed", _isClosed);
			}
		}
	}

    public override void ExecuteCorrect()
    {
		if (_isDone)
		{
			return;
		}
        _isClosed = true;
        DoAnimation();

        if (_needToClose)
        {
			if (canChangeScore)
			{
				ScoreManager.Instance.AddScore(10);
				canChangeScore = false;
			}

			CompletedCorrectly = true;
			_isDone = true;
			HasBeenAnsweredCorrectly = true;
			TaskHistoryManager.Instance.AddNewTask(this, 1, true, gameObject);
			DialogueManager.Instance.StartSmallDialogue(CorrectDialogue, true);
        }
        else
        {
			TaskHistoryManager.Instance.AddNewTask(this, 1, false, gameObject);
        }
    }

    public override void ExecuteIncorrect1()
    {
		if (_isDone)
		{
			return;
		}
		_isClosed = false;
        DoAnimation();
        
        if (_needToClose)
        {
			TaskHistoryManager.Instance.AddNewTask(this, 2, false, gameObject);
        }
        else
        {
			if (canChangeScore)
			{
				ScoreManager.Instance.AddScore(10);
				canChangeScore = false;
			}

			CompletedCorrectly = true;
			_isDone = true;
			HasBeenAnsweredCorrectly = true;
			TaskHistoryManager.Instance.AddNewTask(this, 2, true, gameObject);
			DialogueManager.Instance.StartSmallDialogue(CorrectDialogue, true);
        }

    }
}
