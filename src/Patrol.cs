/*
 * A CarController that loops a car around a list of waypoints. On start it spawns its own guide
 * agent from the prefab at the car's pose. Each frame it moves the agent toward the current
 * waypoint, then runs the inherited steer, throttle and brake steps. The agent halts whenever it
 * is more than agentDistanceToCar from the car, so it waits for the car. While enabled, the
 * component listens to StopObject so that an outside event can brake it.
 */
using UnityEngine;
using UnityEngine.AI;

public class Patrol : CarController
{
    [SerializeField]
    private PatrolPoints patrolPoints;
    [SerializeField]
    private float agentDistanceToCar = 0f;
    [SerializeField]
    private float agentDistanceToWP = 0f;

    int currentWP = 0;
    // Start is called before the first frame update
    void Start()
    {
        IsSelected = false;
        IsMoving = false;
        IsBraking = false;
        GameObject agent = Instantiate(AgentPrefab, transform.position, transform.rotation);
        Agent = agent.GetComponent<NavMeshAgent>();
        Rbody = GetComponent<Rigidbody>();
        // Rbody must be fetched first; the serialized centre of mass then replaces the one Unity
        // computes.
        Rbody.centerOfMass = CenterOfMass;
    }

    // Update is called once per frame
    void Update()
    {
        // The waypoint is updated first, then steering reads the agent's position, then throttle
        // and brake are set.
        AgentNavigation();
        Steer();
        Accelerate();
        Braking();
    }

    void OnEnable()
    {
        StopObject.StopGameObjectAction += StopCar;
    }

    void OnDisable()
    {
        StopObject.StopGameObjectAction -= StopCar;
    }

    public override void AgentNavigation()
    {
        // With agentDistanceToCar left at 0, any separation at all stops the agent.
        if (Vector3.Distance(Agent.transform.position, transform.position) > agentDistanceToCar)
        {
            Agent.isStopped = true;
        }
        else
        {
            Agent.isStopped = false;
            Agent.SetDestination(patrolPoints.Waypoints[currentWP].position);
            if (Vector3.Distance(Agent.transform.position, patrolPoints.Waypoints[currentWP].position) < agentDistanceToWP)
            {
                // Wraps back to the first waypoint after the last one; for example, with 4
                // waypoints, index 3 goes back to 0.
                if (currentWP == patrolPoints.Waypoints.Count - 1)
                {
                    currentWP = 0;
                }
                else
                {
                    currentWP++;
                }
            }
        }
    }

    public override void Drive()
    {
        // The same waypoint advance as in AgentNavigation, without moving the agent; Update in
        // this class does not call it.
        if (Vector3.Distance(Agent.transform.position, patrolPoints.Waypoints[currentWP].position) < agentDistanceToWP)
        {
            if (currentWP == patrolPoints.Waypoints.Count - 1)
            {
                currentWP = 0;
            }
            else
            {
                currentWP++;
            }
        }
    }
}
