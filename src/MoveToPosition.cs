/*
 * A CarController subclass that lets a NavMeshAgent plan a path to a clicked layer-9 point while
 * wheel physics moves the body. Turning off updatePosition and updateRotation keeps the agent from
 * moving the transform itself.
 */
using UnityEngine;
using UnityEngine.AI;

public class MoveToPosition : CarController
{
    private Camera mainCamera;
    private int terrainLayerMask;

    void Start()
    {
        IsSelected = false;
        IsMoving = false;
        IsBraking = false;

        Agent = GetComponent<NavMeshAgent>();
        Rbody = GetComponent<Rigidbody>();
        Agent.updatePosition = false;
        Agent.updateRotation = false;

        mainCamera = Camera.main;
        terrainLayerMask = 1 << 9;
    }

    void Update()
    {
        if (IsSelected)
        {
            if (Input.GetMouseButtonDown(0))
            {
                if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 100f, terrainLayerMask))
                {
                    TargetPos = hit.point;
                    IsMoving = true;
                    Agent.SetDestination(TargetPos);
                }
            }
        }
    }

    private void FixedUpdate()
    {
        if (IsMoving)
        {
            // Drive runs first, so the braking flag it sets is seen by the calls after it in the
            // same step.
            Drive();
            Steer();
            Accelerate();
            UpdateWheelPoses();
            Braking();
        }
    }

    override public void Drive()
    {
        // Arrival is judged at 3 units, wider than the 0.5 used by the other movers, and it turns
        // braking on as the move ends.
        if (Vector3.Distance(Agent.transform.position, TargetPos) < 3f)
        {
            IsMoving = false;
            IsBraking = true;
        }
        else
        {
            IsBraking = false;
        }
    }


}
