/*
 * Gives a single excavator a hidden broken-or-intact state after the blast and scores the player's
 * verdict. Awake flips the state, caches components and keeps the renderer's starting material as
 * the fixed one, replacing any inspector value. On the post-blast phase event the renderer shows
 * the broken material only if repair is needed and not yet done. ExecuteCorrect is the repair
 * answer and ExecuteIncorrect1 the no-repair answer; whichever matches the state scores once, and
 * the other logs a failure.
 */
using UnityEngine;

public class ExcavatorPostblastTask : TaskObject
{
	private bool needRepair;
	private MeshRenderer mr;
	[SerializeField] private Material _fixedMaterial;
	[SerializeField] private Material _brokenMaterial;

	private void Awake()
	{
		// Integer Random.Range excludes 2, so the result is 0 or 1, a 50% chance of needing
		// repair; intact excavators become bluff objects.
		needRepair = Random.Range(0, 2) == 0 ? true : false;
		if (!needRepair)
		{
			BluffObject = true;
		}

		rb = GetComponent<Rigidbody>();
		_collider = GetComponent<Collider>();
		mainCamera = Camera.main;
		mr = GetComponent<MeshRenderer>();
		_fixedMaterial = mr.material;
		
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
		// Checking CompletedCorrectly keeps an excavator repaired before the event from showing as
		// broken again.
		if (needRepair && !CompletedCorrectly)
		{
			mr.material = _brokenMaterial;
		}
		else
		{
			mr.material = _fixedMaterial;
		}
    }

    public override void ExecuteCorrect()
    {
        if (needRepair) // Answered correctly and the post metal is broken
        {
			CompletedCorrectly = true;
			HasBeenAnsweredCorrectly = true;
			mr.material = _fixedMaterial;

			TaskHistoryManager.Instance.AddNewTask(this, 1, true, gameObject);

			if (canChangeScore)
			{
				ScoreManager.Instance.AddScore(10);
				canChangeScore = false;
			}

			DialogueManager.Instance.StartSmallDialogue(CorrectDialogue, true);
			ParticlePool.Instance.CreateParticle(transform.position, ParticlePool.ParticleType.Dust);
            ParticlePool.Instance.CreateParticle(transform.position + Vector3.one * 2, Vector3.one * 2, ParticlePool.ParticleType.Clean);
        }
        else // Answered correctly and the post metal is NOT broken
        {
			TaskHistoryManager.Instance.AddNewTask(this, 1, false, gameObject);

			canChangeScore = false;
			DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[1]);
        }
    }

    public override void ExecuteIncorrect1()
    {
        if (needRepair) // Answered incorrectly and the post metal is broken
        {
			TaskHistoryManager.Instance.AddNewTask(this, 2, false, gameObject);

			canChangeScore = false;
			DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[0]);
        }
        else // Answered incorrectly and the post metal is NOT broken      
        {
            HasBeenAnsweredCorrectly = true;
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
