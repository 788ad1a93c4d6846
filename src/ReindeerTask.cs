/*
 * Spawns a configurable number of reindeer around the task and grades the answer to move them.
 * CreateObjects clones the prefab, parents the clones here and adds them to taskObjectList, then
 * drops every object in that list onto the ground at a random spot and heading. ExecuteCorrect
 * scores once and enters Move mode on target 0. TaskMoveCompleted records success and marks the
 * task complete, which makes later correct answers no-ops.
 */
using UnityEngine;

public class ReindeerTask : TaskObject
{
	[SerializeField] private GameObject _reindeerObj;
	[SerializeField] private int _reindeerCount;
	[SerializeField] private float _reindeerRadius;

    public override void CreateObjects()
    {
        if (_reindeerObj == null)
        {
            Debug.LogError("Cannot create reindeers! _reindeerObj is null!");
            return;
        }

        for (int i = 0; i < _reindeerCount; i++)
        {
            var go = Instantiate(_reindeerObj);
            go.transform.parent = transform;
            go.SetActive(true);
            taskObjectList.Add(go);
        }

        foreach (var rg in taskObjectList)
        {
            // Each axis is a float in [-1, 1] times the radius; with radius 5, a reindeer lands
            // within 5 units of the centre on x and z.
            Vector3 randomPos = new Vector3(Random.Range(-1, 1f) * _reindeerRadius, 0, Random.Range(-1, 1f) * _reindeerRadius);
            Vector3 raycastPos = transform.position + randomPos + Vector3.up;
            
            RaycastHit hit;
            // Casts from one unit above the offset point down as far as 1000 units to find the
            // ground, and the reindeer is then placed one unit above the hit.
            Physics.Raycast(raycastPos, Vector3.down, out hit, 1000f);

            rg.transform.position = hit.point + Vector3.up;
            rg.transform.rotation = Quaternion.Euler(0, Random.Range(0f, 360f), 0);
        }
    }

	public override void TaskMoveCompleted()
	{
		TaskHistoryManager.Instance.AddNewTask(this, 1, true, gameObject);
		DeselectTargetObjects();
		DialogueManager.Instance.StartSmallDialogue(CorrectDialogue, true);
		CompletedCorrectly = true;
	}

    public override void ExecuteCorrect()
    {
        if (CompletedCorrectly)
        {
            return;
        }
        HasBeenAnsweredCorrectly = true;
        TaskManager.Instance.TaskMode = TaskMode.Move;
        this.TaskMode = TaskMode.Move;
        ChangeCurrentTargetObject(0);
		if (canChangeScore)
		{
			ScoreManager.Instance.AddScore(10);
			canChangeScore = false;
		}
    }

    public override void ExecuteIncorrect1()
    {
		TaskManager.Instance.TaskMode = TaskMode.None;
        this.TaskMode = TaskMode.None;
		TaskHistoryManager.Instance.AddNewTask(this, 2, false, gameObject);

        canChangeScore = false;
        DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[0]);
        DeselectTargetObjects();
    }
}
