/*
 * Drives a wheel-collider car toward a clicked terrain point. While IsSelected is true, a left
 * click that hits layer 9 within 100 units stores the target and starts movement. Every physics
 * step after that steers and powers the front wheels and copies the collider rotations onto the
 * wheel meshes.
 */
using UnityEngine;

public class CarControllerOld : MonoBehaviour
{
    //Motor Variables
    private float horizontalInput;
    private float verticalInput;
    private float steeringAngle;

    [SerializeField]
    private float maxSteerAngle = 30.0f;
    [SerializeField]
    private float motorForce = 100.0f;
    private float speed = 5.0f;

    //Wheel colliders
    [SerializeField]
    private WheelCollider frontDriverWheel;
    [SerializeField]
    private WheelCollider frontPassengerWheel;
    [SerializeField]
    private WheelCollider rearDriverWheel;
    [SerializeField]
    private WheelCollider rearPassengerWheel;
    
    [SerializeField]
    //Wheels
    private Transform frontWheels;
    [SerializeField]
    private Transform rearWheels;

    //Agent
    private UnityEngine.AI.NavMeshAgent agent;

    //Check if car is selected
    private bool isSelected;
    private bool isMoving;

    //Check if car is braking
    [SerializeField]
    private bool isBraking = false;
    private float maxSpeed = 100f;
    private float maxBrakeTorque = 1000f;

    public bool IsSelected
    {
        get
        {
            return isSelected;
        }
        set
        {
            isSelected = value;
        }
    }

    //Chosing position of the car
    private Camera mainCamera;
    private Vector3 targetPos;
    private int terrainLayerMask;
    private Vector3 lookAtTarget;
    private Quaternion carRot;

    void Start()
    {
        mainCamera = Camera.main;
        isSelected = false;
        isMoving = false;
        isBraking = false;
        // Only bit 9 is set, so raycasts with this mask hit layer 9 alone.
        terrainLayerMask = 1 << 9;
    }

    void Update()
    {
        if (isSelected)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // A click that misses layer 9 or lands beyond 100 units leaves the current target
                // and movement state unchanged.
                if (Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit, 100f, terrainLayerMask))
                {
                    targetPos = hit.point;
                    isMoving = true;
                }
            }
        }
    }

    private void FixedUpdate()
    {
        if (isMoving)
        {
            Steer();
            Accelerate();
            UpdateWheelPoses();
            CheckDistance();
        }
    }

    private void GetInput()
    {
        horizontalInput = Input.GetAxis("Horizontal");
        verticalInput = Input.GetAxis("Vertical");
    }

    private void Steer()
    {
        Vector3 localTargetPos = transform.InverseTransformPoint(targetPos);

        // x divided by the distance is the sine of the angle off the car's forward axis, so the
        // result ranges from -maxSteerAngle to +maxSteerAngle; a target at local (5, 0, 5) gives
        // 0.707 × 30 ≈ 21.2 degrees, and a target straight ahead or behind gives 0.
        steeringAngle = (localTargetPos.x / localTargetPos.magnitude) * maxSteerAngle;

        frontDriverWheel.steerAngle = steeringAngle;
        frontPassengerWheel.steerAngle = steeringAngle;


    }

    private void Accelerate()
    {
        // Torque goes to the front wheels only, and braking sets it to zero rather than reversing
        // it.
        if (!isBraking)
        {
            frontDriverWheel.motorTorque = motorForce * 1f;
            frontPassengerWheel.motorTorque = motorForce * 1f;
        }
        else
        {
            frontDriverWheel.motorTorque = 0;
            frontPassengerWheel.motorTorque = 0;
        }
    }

    private void UpdateWheelPoses()
    {
        // Each axle has one transform: the front meshes follow the front passenger collider, and
        // the rear meshes follow the rear driver collider.
        UpdateWheelPose(frontPassengerWheel, frontWheels);
        UpdateWheelPose(rearDriverWheel, rearWheels);
    }

    private void UpdateWheelPose(WheelCollider collider, Transform wheelTransform)
    {
        Vector3 pos = wheelTransform.position;
        Quaternion quat = wheelTransform.rotation;

        // GetWorldPose overwrites both out values. Only the rotation is applied, so the mesh keeps
        // its own position.
        collider.GetWorldPose(out pos, out quat);

        wheelTransform.rotation = quat;

    }

    private void CheckDistance()
    {
        float distance = Vector3.Distance(transform.position, targetPos);

        if (distance < 0.5f)
        {
        }
    }

    private void Braking()
    {
        if (isBraking)
        {
            // Brake torque is applied to the rear wheels only.
            rearDriverWheel.brakeTorque = maxBrakeTorque;
            rearPassengerWheel.brakeTorque = maxBrakeTorque;
        }
        else
        {
            rearDriverWheel.brakeTorque = 0;
            rearPassengerWheel.brakeTorque = 0;
        }
    }

    private void Move()
    {
        // Moves straight toward the target at speed units per second (5 by default) without
        // physics, and ends the move within 0.5 units.
        transform.position = Vector3.MoveTowards(transform.position, targetPos, speed * Time.deltaTime);

        float distance = Vector3.Distance(targetPos, transform.position);

        if (distance < 0.5f)
        {
            isMoving = false;
        }
    }
}
