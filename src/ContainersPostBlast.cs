/*
 * Gives a group of post-blast objects a hidden broken-or-intact state and scores the player's
 * verdict on it. Awake flips the state and caches each object's renderer, plus the first one's
 * starting material. When the post-blast phase event fires, a broken group swaps to the broken
 * material. ExecuteCorrect rewards the repair answer on a broken group by restoring materials and
 * spawning dust and clean particles at each object. ExecuteIncorrect1 rewards the no-repair answer
 * on an intact group. Either wrong pairing logs a failed history entry and closes scoring.
 */
using System.Collections.Generic;
using UnityEngine;

public class ContainersPostBlast : TaskObject
{

	/// <summary>
	/// Renderers in the same order as TaskObjectList; every material swap loops over this list.
	/// </summary>
	private List<MeshRenderer> mrList = new List<MeshRenderer>();
	private Material _fixedMaterial;
	[SerializeField] private Material _brokenMaterial;
	private bool _needRepair;

	private void Awake()
	{
		// Integer Random.Range excludes the upper bound, so this yields 0 or 1 and the group is
		// broken half the time; intact groups are flagged as bluffs.
		_needRepair = Random.Range(0, 2) == 0 ? true : false;
		if (!_needRepair)
		{
			BluffObject = true;
		}

        for (int i = 0; i < TaskObjectList.Count; i++) 
        {
            var mr = TaskObjectList[i].GetComponent<MeshRenderer>();
            mrList.Add(mr);
        }
		// Requires at least one entry in TaskObjectList with a MeshRenderer; that first renderer's
		// material is what every object gets back after a repair.
		_fixedMaterial = mrList[0].material;
	}

    private void Start()
    {
		// Randomize button top
		RandomizeButtonOrder();

		// Get child rigidbodys
		RigidBodys = GetComponentsInChildren<Rigidbody>();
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
		if (_needRepair)
		{
			// Byter material
            for (int i = 0; i < mrList.Count; i++)
            {
            	mrList[i].material = _brokenMaterial;
            }
		}
    }

    public override void ExecuteCorrect()
    {
        if (_needRepair) // Answered correctly and the post metal is broken
        {
			CompletedCorrectly = true;
			HasBeenAnsweredCorrectly = true;

            // Byter material
            for (int i = 0; i < mrList.Count; i++)
			{
				mrList[i].material = _fixedMaterial;
			}

			TaskHistoryManager.Instance.AddNewTask(this, 1, true, gameObject);

			if (canChangeScore)
			{
				ScoreManager.Instance.AddScore(10);
				canChangeScore = false;
			}

			DialogueManager.Instance.StartSmallDialogue(CorrectDialogue, true);

			// Particles
			for (int i = 0; i < mrList.Count; i++)
			{
				ParticlePool.Instance.CreateParticle(mrList[i].transform.position, ParticlePool.ParticleType.Dust);
            	ParticlePool.Instance.CreateParticle(mrList[i].transform.position + Vector3.one * 2, Vector3.one * 2, ParticlePool.ParticleType.Clean);
			}
        }
        else // Answered correctly and the post metal is NOT broken
        {
			TaskHistoryManager.Instance.AddNewTask(this, 1, false, gameObject);

			canChangeScore = false;

			if (!CompletedCorrectly)
			{
				DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[1]);
			}
        }
    }

    public override void ExecuteIncorrect1()
    {
        if (_needRepair) // Answered incorrectly and the post metal is broken
        {
			TaskHistoryManager.Instance.AddNewTask(this, 2, false, gameObject);

			canChangeScore = false;

			if (!CompletedCorrectly)
			{
				DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[0]);
			}
        }
        else // Answered incorrectly and the post metal is NOT broken      
        {
			TaskHistoryManager.Instance.AddNewTask(this, 2, true, gameObject);

			if (canChangeScore)
			{
				ScoreManager.Instance.AddScore(10);
				canChangeScore = false;
			}

			DialogueManager.Instance.StartSmallDialogue(CorrectDialogue, true);
        }
    }
}
