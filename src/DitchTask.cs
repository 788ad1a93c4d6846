/*
 * Runs a ditch-digging choice in two stages: the player picks one of three depth options, then
 * digs at the matching target. Each Execute method sets dig mode, stores the depth in
 * currentLevel, enables only that option's target collider and hides the task's own highlights and
 * collider. TaskDigCompleted then grades the depth, where only the ten level scores and is
 * recorded as correct, and resets it to none. TaskBuildCompleted maps optionIndex to the same
 * three entry points, and the collider stays off until the post-blast phase event enables it.
 */
using UnityEngine;

public class DitchTask : TaskObject
{
	private int layermask = 1 << 11; // Layer 11 is Terrain.

	private enum DitchLevel { none, three, five, ten }

	private DitchLevel currentLevel = DitchLevel.none;

	[SerializeField] private bool _showOptions;

	private int optionIndex = 0;

	private RaycastHit hit;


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
		_collider.enabled = true;
	}

	/// <summary>
	/// Re-asserts the inherited drag flag on every physics step, so anything that clears it is
	/// overridden by the next fixed update.
	/// </summary>
	private void FixedUpdate()
	{
		_dragObject = true;
	}

	public override void TaskDigCompleted()
	{
		TaskManager.Instance.TaskMode = TaskMode.None;
        this.TaskMode = TaskMode.None;
		switch (currentLevel)
		{
			case DitchLevel.three:
				
				TaskHistoryManager.Instance.AddNewTask(this, 1, false, gameObject);
				DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[0]);
				// A shallow dig restores the task's highlights and collider so the player can
				// choose again.
				EnableTaskColldier(true);
			
				break;

			case DitchLevel.five:

				TaskHistoryManager.Instance.AddNewTask(this, 2, false, gameObject);
				DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[0]);
				EnableTaskColldier(true);
				
				break;

			case DitchLevel.ten:
				
				// Completed correctly
				if (canChangeScore)
				{
					ScoreManager.Instance.AddScore(10);
					canChangeScore = false;
				}

				TaskHistoryManager.Instance.AddNewTask(this, 3, true, gameObject);
				DialogueManager.Instance.StartSmallDialogue(CorrectDialogue, true);
				// If the level is set to 10 add task to excavator scripts
				// this would be the best option.
				FindObjectOfType<ExcavatorNavMesh>().AddTaskObject(this);
				break;
		}
		DeselectTargetObjects();
		// Reset after grading so a later dig completion without a new choice matches no case and
		// only deselects targets.
		currentLevel = DitchLevel.none;
	}

	public override void TaskBuildCompleted()
	{
		switch (optionIndex)
		{
			case 0:
				ExecuteCorrect();
				break;

			case 1:
				ExecuteIncorrect1();
				break;

			case 2:
				ExecuteIncorrect2();
				break;
		}

	}

	public override void HideObjects()
	{
		_collider.enabled = false;
	}

	public override void ExecuteCorrect()
	{
		// Start dig!
		TaskManager.Instance.TaskMode = TaskMode.Dig;
		this.TaskMode = TaskMode.Dig;
		canChangeScore = false;
		ChangeCurrentTargetObject(0);
		currentLevel = DitchLevel.three;
		EnableOptionCollider(0);
		EnableTaskColldier(false);
	}

    public override void ExecuteIncorrect1()
    {
		// Start dig!
		TaskManager.Instance.TaskMode = TaskMode.Dig;
		this.TaskMode = TaskMode.Dig;
		canChangeScore = false;
		ChangeCurrentTargetObject(1);
		currentLevel = DitchLevel.five;
		EnableOptionCollider(1);
		EnableTaskColldier(false);
    }

    public override void ExecuteIncorrect2()
    {
		// Start dig!
		TaskManager.Instance.TaskMode = TaskMode.Dig;
		this.TaskMode = TaskMode.Dig;
		// The ten-level choice is the only one of the three marked as answered correctly when it
		// is picked.
		HasBeenAnsweredCorrectly = true;
		ChangeCurrentTargetObject(2);
		currentLevel = DitchLevel.ten;
		EnableOptionCollider(2);
		EnableTaskColldier(false);
    }

	/// <summary>
	/// Enables the collider of TargetObjectList[index] and disables all others; for example, index
	/// 1 leaves only the second target clickable. Every target needs a Collider.
	/// </summary>
	private void EnableOptionCollider(int index)
	{
		Debug.Log(index);
		for (int i = 0; i < TargetObjectList.Count; i++)
		{
			var t = TargetObjectList[i].GetComponent<Collider>();

			if (i == index)
			{
				t.enabled = true;
			}
			else
			{
				t.enabled = false;
			}
		}
	}

	private void EnableTaskColldier(bool value)
	{
		foreach (HighlightableObject h in highlightableObjects)
		{
			h.gameObject.SetActive(value);
		}
		_collider.enabled = value;
	}
	
	
    public override void DeselectObject()
    {
        base.DeselectObject();
        EnableTaskColldier(true);
    }

	public override void ExecuteTaskDelayed()
	{
		CompletedCorrectly = true;
		ParticlePool.Instance.CreateParticle(transform.position, Vector3.one * 2, ParticlePool.ParticleType.Dust);
		TaskObjectList[0].SetActive(true);
	}
}
