/*
 * Drives one road car as a NavMeshAgent along a fixed waypoint list, or along a mirrored list when
 * _directionFlipped is set. Each frame, Update advances the waypoint target, tilts the body to the
 * ground and sets the engine pitch. FixedUpdate raycasts ahead to brake behind cars going the same
 * way, and turns the agent back on once the way is clear. ResetCar picks a speed, colour and
 * nearest waypoint, and on a position reset also a new direction and start point; entering a
 * layer-12 trigger calls it that way.
 */
using UnityEngine;
using UnityEngine.AI;

public class CarNavMesh : MonoBehaviour
{
	/// <summary>
	/// Auton toiminnot ja liikenteen säätely perustuu NavMesh agenttina toimivaan NavAgenttiin.
	/// Tutustu kommentteihin koodi seassa
	/// </summary>

	NavMeshAgent _navAgent;
	MeshRenderer _renderer;
	Vector3 _targetPos;
	/// <summary>
	/// Agent speed when nothing slows the car, drawn in ResetCar from 100 to 125; following a car
	/// cuts it to a fifth.
	/// </summary>
	float _targetSpeed;
	/// <summary>
	/// Index into whichever waypoint array _directionFlipped selects; it only moves forward in
	/// CheckPoint and is recomputed in ResetCar.
	/// </summary>
	int waypointIndex = 0;
	public bool _directionFlipped = false;
	public float CurrentSpeed { get => _navAgent.velocity.magnitude; }
	[SerializeField] Transform[] _wayPoints;
	/// <summary>
	/// Indexed with bounds taken from _wayPoints.Length, so this array needs at least as many
	/// entries.
	/// </summary>
	[SerializeField] Transform[] _wayPointsFlipped;
	BarrierTask barrierTask;
	BarrierPostblastTask barrierPostTask;

	[SerializeField] AudioSource _audioSourceEngine;
	[SerializeField] AudioSource _audioSourceHorn;
	[SerializeField] ParticleSystem _angerParticle;

	void Awake()
	{
		barrierTask = FindObjectOfType<BarrierTask>();
		barrierPostTask = FindObjectOfType<BarrierPostblastTask>();
		_navAgent = GetComponent<NavMeshAgent>();
		_renderer = GetComponent<MeshRenderer>();
		ResetCar();
		
	}

	void FixedUpdate()
	{
		CheckInFront();// raycastaa edessä olevaa autoa

	}

	void Update()
	{

		CheckPoint();
		UpdateRotation();
		UpdateEnginePitch();
	}

	void UpdateRotation()
	{
		// rotaatio navagenttiin
		if (_navAgent.velocity.magnitude < 0.1f) return;


		// The ground normal found up to 5 units below is combined with the current heading to give
		// the target tilt; moving a quarter of the way each frame smooths the change.
		Physics.Raycast(transform.position, Vector3.down, out RaycastHit hit, 5);
		var groundRotation = Quaternion.FromToRotation(Vector3.up, hit.normal);
		var forwardRotation = Quaternion.LookRotation(transform.forward);
		transform.rotation = Quaternion.Lerp(transform.rotation, groundRotation * forwardRotation, 0.25f);

	}

	void CheckInFront()
	{

		LayerMask mask = (1 << 10); //layer 10 on autojen


		// && binds tighter than ||, so this reads (Digging and barrier open) or (PostBlast and
		// post-blast barrier open); when true, cars ahead no longer stop this car.
		bool disableCars = TaskManager.Instance.CurrentPhase == TaskPhase.Digging && barrierTask.IsClosed == false || TaskManager.Instance.CurrentPhase == TaskPhase.PostBlast && barrierPostTask.IsClosed == false;

		bool isObject = Physics.Raycast(transform.position, transform.forward, out RaycastHit hit, 35, mask);
		// hit.transform is null when the ray missed, which leaves hitCar null.
		CarNavMesh hitCar = hit.transform != null ? hit.transform.GetComponent<CarNavMesh>() : null;

		if (isObject && !disableCars)
		{
			// Oncoming cars are ignored, but a layer-10 object without CarNavMesh still counts as
			// a blocker.
			if (hitCar == null || hitCar._directionFlipped == _directionFlipped)
			{
				// Dividing by 1.25 every physics step brakes quickly: 20 drops to 16, then to
				// 12.8.
				_navAgent.velocity = _navAgent.velocity / 1.25f;
				// Disabling the agent halts the car; the else branch turns it back on once the ray
				// is clear or disableCars holds.
				if (_navAgent.velocity.magnitude < 1 || Vector3.Distance(transform.position, hit.point) < 5) _navAgent.enabled = false;
			}
		}
		else
		{
			_navAgent.enabled = true;

			//päivitetään targetpos
			_navAgent.SetDestination(_targetPos);

			// Only reachable with a hit while disableCars is true, because a miss leaves hitCar
			// null.
			if (hitCar != null && hitCar._directionFlipped == _directionFlipped)
			{

				// For example, a target speed of 110 becomes 22, and any velocity above 22 is
				// divided by 1.5 each step until it falls under.
				_navAgent.speed = _targetSpeed / 5;
				//onko velocity suurempi kuin target speed
				_navAgent.velocity = _navAgent.velocity.magnitude > (_targetSpeed / 5) ? _navAgent.velocity / 1.5f : _navAgent.velocity;
			}
			else
			{
				_navAgent.speed = _targetSpeed;
			}
		}
	}

	private void UpdateEnginePitch()
	{
		// For example, velocity 55 at speed 110 gives 0.5, which is clamped up to 0.75; a standing
		// car also sits at 0.75.
		float pitch = _navAgent.velocity.magnitude / _navAgent.speed;
		pitch = Mathf.Clamp(pitch, 0.75f, 1.5f);
		_audioSourceEngine.pitch = pitch;
	}

	public void PlayHonkSound()
	{
		// A honk that is already sounding is not restarted.
		if (!_audioSourceHorn.isPlaying)
		{
			_audioSourceHorn.pitch = Random.Range(0.9f, 1.1f);
			_audioSourceHorn.Play();
		}
	}

	public void SetAngerParticleEnabled(bool enable)
	{
		if (enable)
		{
			_angerParticle.Play();
		}
		else
		{
			_angerParticle.Stop();
		}
	}

	void CheckPoint()
	{
		// Within 10 units of the current target, the car moves on to the next waypoint; the last
		// index is never passed, so the car keeps heading to the final point until a reset.
		if (Vector3.Distance(_targetPos, transform.position) < 10 && waypointIndex < _wayPoints.Length - 1)
		{
			waypointIndex++;
		}

		_targetPos = _directionFlipped ? _wayPointsFlipped[waypointIndex].position : _wayPoints[waypointIndex].position;
	}
	public void ResetCar(bool resetPosition = false)
	{
		_navAgent.enabled = false;
		_targetSpeed = Random.Range(100f, 125f);

		if (resetPosition)
		{
			// The direction is redrawn here, replacing any value set before the call.
			_directionFlipped = Random.Range(0, 2) == 0 ? true : false;

			//laitetaan auto alkupisteeseen/loppupisteeseen
			_navAgent.transform.position = _directionFlipped ? _wayPointsFlipped[0].position : _wayPoints[0].position;
			_navAgent.transform.eulerAngles = _directionFlipped ? new Vector3(0, 90, 0) : new Vector3(0, -90, 0);
		}

		// Keeps a running minimum that starts from the current index: each waypoint strictly
		// closer than the best so far replaces it, so ties keep the earlier choice. After a
		// position reset the car stands on waypoint 0.
		for (int i = 0; i < _wayPoints.Length; i++)
		{
			Vector3 _travelPosition = _directionFlipped ? _wayPointsFlipped[i].position : _wayPoints[i].position;
			Vector3 _currentPos = _directionFlipped ? _wayPointsFlipped[waypointIndex].position : _wayPoints[waypointIndex].position;

			if (Vector3.Distance(transform.position, _travelPosition) < Vector3.Distance(transform.position, _currentPos))
			{
				waypointIndex = i;
			}
		}

		//AUton värin valinta
		int randomColorIndex = Random.Range(0, 6);
		Color _randomColor = new Color();
		
		// Random.Range with int bounds excludes 6, so each of the six cases can occur.
		switch (randomColorIndex)
		{
			case 0:
				_randomColor = Color.white;
				break;
			case 1:
				_randomColor = Color.red;
				break;
			case 2:
				_randomColor = Color.blue;
				break;
			case 3:
				_randomColor = Color.yellow;
				break;
			case 4:
				_randomColor = Color.green;
				break;
			case 5:
				_randomColor = Color.gray;
				break;
		}
		// Reading .material gives this renderer its own material instance, so each car keeps its
		// own colour.
		_renderer.material.color = _randomColor;
		_navAgent.enabled = true;

	}

	private void OnTriggerEnter(Collider other)
	{
		// Touching a collider on layer 12 sends the car back to a start point with a new
		// direction.
		if (other.gameObject.layer == 12)
		{
			ResetCar(true);
		}
	}
}
