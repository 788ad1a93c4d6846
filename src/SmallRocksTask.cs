/*
 * Scatters small rocks after the blast and grades what the player does with them. On the
 * post-blast phase event, each rock in rockList stays active with two-in-three odds, and active
 * rocks join taskObjectList. Both answers reset modes and close scoring, using the selected
 * object's index in rockList for the history entry. ExecuteCorrect hides the selected rock and
 * logs a failed entry, while ExecuteIncorrect1 leaves it and logs a successful one.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmallRocksTask : TaskObject
{
	[SerializeField] private List<GameObject> rockList = new List<GameObject>();
	[SerializeField] private int _selectedInt = 0;

    private void OnEnable()
    {
        TaskManager.PostBlastPhaseStarted += ActivateObjects;
    }

    private void OnDisable()
    {
        TaskManager.PostBlastPhaseStarted -= ActivateObjects;
    }

    private void FixedUpdate()
    {
    }

	private void ActivateObjects()
	{
		// randomly activate the stones
		foreach (var rock in rockList)
		{
			// Random.Range(0, 3) yields 0, 1 or 2, so a rock stays active unless it rolls 0.
			var randomBool = Random.Range(0, 3) > 0 ? true : false;
			rock.SetActive(randomBool);
			if (rock.activeSelf)
			{
				taskObjectList.Add(rock);
			}
		}
        
	}

	private bool CheckIfCompleted()
	{
		foreach (var rock in rockList)
		{
			if (rock.activeInHierarchy)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Returns 0 when the object is not in rockList, so the history entry then refers to the first
	/// rock.
	/// </summary>
	private int GetIndexOfSelectedRockItem(GameObject obj)
    {
        int i = 0;
        if (rockList.Contains(obj))
        {
            i = rockList.IndexOf(obj);
        }
        return i;
    }

	public override void HideObjects()
	{
        for (int i = 0; i < rockList.Count; i++)
        {
            rockList[i].SetActive(false);
        }
	}

    public override void ExecuteCorrect()
    {
        TaskMode = TaskMode.None;
        TaskManager.Instance.TaskMode = TaskMode.None;
        canChangeScore = false;

        _selectedInt = GetIndexOfSelectedRockItem(TaskManager.Instance.SelectedObject);
        TaskManager.Instance.SelectedObject.SetActive(false);

        DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[0]);
        TaskHistoryManager.Instance.AddNewTask(this, 1, false, rockList[_selectedInt]);
    }
	
    public override void ExecuteIncorrect1()
    {

        TaskMode = TaskMode.None;
        TaskManager.Instance.TaskMode = TaskMode.None;
        canChangeScore = false;

        _selectedInt = GetIndexOfSelectedRockItem(TaskManager.Instance.SelectedObject);

        TaskHistoryManager.Instance.AddNewTask(this, 2, true, rockList[_selectedInt]);
        DialogueManager.Instance.StartSmallDialogue(CorrectDialogue, true);
    }
}
