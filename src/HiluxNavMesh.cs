/*
 * Drives a vehicle round a loop of waypoints with a NavMeshAgent, halting it in front of barriers
 * during blast phases. Start registers it with the pre-blast and post-blast barrier tasks. Update
 * picks the current waypoint and tilts the body to the ground. FixedUpdate sphere-casts ahead and,
 * while the current phase's barrier is open, brakes and then disables the agent, re-enabling it
 * once the way is clear.
 */
using UnityEngine;
using UnityEngine.AI;

public class HiluxNavMesh : MonoBehaviour
{
    /// <summary>
    /// Restored each physics step in which the vehicle is not braking.
    /// </summary>
    private float _targetSpeed = 150f;

    NavMeshAgent _navAgent;
    Vector3 _targetPos;

    [SerializeField]
    private FieldBarriersTask _fieldbarrierPreBlast;
    [SerializeField]
    private FieldBarriersTask _fieldbarrierPostBlast;

    private BarrierTask barrierTask;
    private BarrierPostblastTask barrierPostTask;

    [SerializeField]
    private Transform[] _wayPoints;
    private int waypointIndex;

    void Start()
    {
        barrierTask = GameObject.FindObjectOfType<BarrierTask>();
        barrierPostTask = GameObject.FindObjectOfType<BarrierPostblastTask>();

        barrierTask.AddVehicle(gameObject);
        barrierPostTask.AddVehicle(gameObject); 

        _navAgent = GetComponent<NavMeshAgent>();
    }

    private void FixedUpdate()
    {
        CheckInFront();
    }

    private void Update()
    {
        CheckPoint();
        UpdateRotation();
    }

    void UpdateRotation()
    {
        RaycastHit hit;
        Physics.Raycast(transform.position, Vector3.down, out hit, 5f);
        // The tilt comes from the ground normal under the vehicle, up to 5 units down, combined
        // with its current heading and eased 25% per frame.
        Quaternion newGroundRot = Quaternion.FromToRotation(Vector3.up, hit.normal);
        Quaternion targetRot = Quaternion.LookRotation(transform.forward);
        transform.rotation = Quaternion.Lerp(transform.rotation, newGroundRot * targetRot, 0.25f);
    }


    private void CheckInFront()
    {
        RaycastHit hit;
        // Bit mask selecting only layer 10.
        int mask = 1 << 10;
        // False only in PreBlast with barrierTask open or in PostBlast with barrierPostTask open,
        // so in every other phase the vehicle never stops.
        bool vehicleDrivedThrough = (TaskManager.Instance.CurrentPhase != TaskPhase.PreBlast || barrierTask.IsClosed) && (TaskManager.Instance.CurrentPhase != TaskPhase.PostBlast || barrierPostTask.IsClosed);

        if (Physics.SphereCast(transform.position, 2f, transform.forward, out hit, 50f, mask) && !vehicleDrivedThrough)
        {
            // Speed drops by a factor of 1.25 each physics step, so 20 becomes 16 and then 12.8.
            // The agent turns off below 1 or within 5 units of the hit.
            _navAgent.velocity = _navAgent.velocity / 1.25f;

            if (_navAgent.velocity.magnitude < 1f || Vector3.Distance(transform.position, hit.point) < 5f)
            {
                _navAgent.enabled = false;
            }
        }
        else
        {
            _navAgent.enabled = true;
            _navAgent.speed = _targetSpeed;
            _navAgent.SetDestination(_targetPos);
        }
    }

    private void CheckPoint()
    {
        // Within 10 units of the target, the index moves on and wraps from the last waypoint to 0.
        if (Vector3.Distance(_targetPos, transform.position) < 10f && waypointIndex < _wayPoints.Length)
        {
            if (waypointIndex < _wayPoints.Length - 1)
            {
                waypointIndex++;
            }
            else
            {
                waypointIndex = 0;
            }
        }
        _targetPos = _wayPoints[waypointIndex].position;
        // A stopped vehicle's agent is off; CheckInFront sets the destination when it is back on.
        if (_navAgent.enabled)
            _navAgent.SetDestination(_targetPos);
    }
}
