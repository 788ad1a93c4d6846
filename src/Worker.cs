/*
 * Walks a worker to a target that other code sets. While MovingToTarget is set, each frame steers
 * the NavMeshAgent to TargetPos until the worker is within 2 units. It then stops, switches to the
 * idle animation and raises the static AtTheDestinationAction once. Start records the spawn point
 * that ResetPosition warps back to.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;

public class Worker : MonoBehaviour
{
	NavMeshAgent navAgent;
	Rigidbody rb;
	Vector3 startPos;
	Vector3 _targetPos;

	[SerializeField] bool _movingToTarget;
	/// <summary>
	/// Static, so every subscriber hears each worker's arrival, with no sign of which worker
	/// arrived.
	/// </summary>
	public static UnityAction AtTheDestinationAction;
	public Vector3 TargetPos { set => _targetPos = value; }
	public bool MovingToTarget { set => _movingToTarget = value; }

	Animator workerAnimator;
	[SerializeField] WorkerState state;

	enum WorkerState
	{
		Idle,
		Digging,
		Run
	}

	private void Awake()
	{
		workerAnimator = GetComponent<Animator>();
		navAgent = GetComponent<NavMeshAgent>();
		rb = GetComponent<Rigidbody>();
	}

	private void Start()
	{
		startPos = transform.position;
		ChangeState(state);
	}

	private void Update()
	{

		MoveToTarget();
	}

	void MoveToTarget()
	{

		if (!_movingToTarget)
		{
			navAgent.isStopped = true;
			return;
		}

		//kävely modee
		if (Vector3.Distance(_targetPos, transform.position) > 2)
		{
			navAgent.isStopped = false;
			navAgent.destination = _targetPos;
			ChangeState(WorkerState.Run);

		}
		else
		{
			// Clearing the flag makes the event fire once per trip rather than every frame.
			_movingToTarget = false;
			ChangeState(WorkerState.Idle);
			AtTheDestinationAction?.Invoke();
		}

	}

	void ChangeState(WorkerState workerState)
	{
		// Animator states are played by these exact strings, so they must match the state names in
		// the controller.
		string _state = "";
		switch (workerState)
		{
			case WorkerState.Idle:
				_state = "idle";
				break;
			case WorkerState.Digging:
				_state = "digging";
				break;
			case WorkerState.Run:
				_state = "run";
				break;
		}

		workerAnimator.Play(_state);
	}

	public void ResetPosition()
	{
		navAgent.Warp(startPos);
	}
}
