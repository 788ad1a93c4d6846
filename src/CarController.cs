/*
 * Drives a wheeled Rigidbody toward a separate NavMeshAgent that acts as a guide. Steer turns the
 * front wheels toward the agent, Accelerate applies torque to all four wheels up to a speed cap,
 * Braking applies or releases brake torque, and UpdateWheelPoses copies each collider's pose onto
 * its visual mesh. Rbody and Agent must be assigned before Steer or Accelerate run, since both
 * read them. AgentNavigation and Drive are empty here for subclasses to fill. StopCar lets an
 * outside broadcast set the braking flag for one particular car.
 */
using UnityEngine;
using UnityEngine.AI;

public class CarController : MonoBehaviour
{
    private Rigidbody rbody;
    private NavMeshAgent agent;
    [SerializeField]
    private GameObject agentPrefab;
    [SerializeField]
    private WheelCollider frontLeftWheel;
    [SerializeField]
    private WheelCollider frontRightWheel;
    [SerializeField]
    private WheelCollider rearLeftWheel;
    [SerializeField]
    private WheelCollider rearRightWheel;
    [SerializeField]
    private Transform frontLeftWheelMesh;
    [SerializeField]
    private Transform frontRightWheelMesh;
    [SerializeField]
    private Transform rearLeftWheelMesh;
    [SerializeField]
    private Transform rearRightWheelMesh;
    [SerializeField]
    private float maxSteerAngle = 45f;
    [SerializeField]
    private float motorForce = 100f;
    /// <summary>
    /// Compared in Accelerate against a speed in km/h, not in metres per second.
    /// </summary>
    [SerializeField]
    private float maxSpeed = 150f;
    [SerializeField]
    private float maxBrakeTorque = 150;
    private float velocity = 1f;
    private float currentSpeed = 0f;
    private bool isSelected = false;
    private bool isMoving = false;
    [SerializeField]
    private bool isBraking;

    private Vector3 targetPos;
    [SerializeField]
    private Vector3 centerOfMass;

    public Rigidbody Rbody
    {
        get { return rbody; }
        set { rbody = value; }
    }
    public NavMeshAgent Agent
    {
        get { return agent; }
        set { agent = value; }
    }
    public GameObject AgentPrefab
    {
        get { return agentPrefab; }
        set { agentPrefab = value; }
    }

    public Vector3 TargetPos
    {
        get { return targetPos; }
        set { targetPos = value; }
    }

    public bool IsSelected
    {
        get { return isSelected; }
        set { isSelected = value; }
    }

    public bool IsMoving
    {
        get { return isMoving; }
        set { isMoving = value; }
    }

    public bool IsBraking
    {
        get { return isBraking; }
        set { isBraking = value; }
    }

    public Vector3 CenterOfMass
    {
        get { return centerOfMass; }
    }

    // Start is called before the first frame update
    void Start()
    {

    }

    public virtual void AgentNavigation()
    {

    }

    public virtual void Drive()
    {

    }

    public void Steer()
    {
        // In the car's local space x is sideways and z is forward, so Atan2(x, z) gives the signed
        // bearing to the agent, positive to the right; for example, a point at local (1, 0, 1)
        // gives 45 degrees.
        Vector3 localPos = transform.InverseTransformPoint(agent.transform.position);
        float angle = Mathf.Atan2(localPos.x, localPos.z) * Mathf.Rad2Deg;
        // Scaling by 0.01 means a 45 degree bearing gives 0.45 of full lock, and only 100 degrees
        // or more saturates. Multiplying by the sign of the forward speed flips steering when
        // reversing; at zero speed Sign returns 1.
        float steerAngle = Mathf.Clamp(angle * 0.01f, -1f, 1f) * Mathf.Sign(Vector3.Dot(rbody.velocity, transform.forward));

        // Both front wheels get the same angle; for example, a steerAngle of 0.45 with
        // maxSteerAngle 45 turns them 20.25 degrees.
        frontLeftWheel.steerAngle = Mathf.Clamp(steerAngle, -1f, 1f) * maxSteerAngle;
        frontRightWheel.steerAngle = Mathf.Clamp(steerAngle, -1f, 1f) * maxSteerAngle;
    }

    public void Accelerate()
    {
        // Speed in metres per second times 3.6, rounded to a whole number; for example, 10 m/s
        // becomes 36.
        currentSpeed = Mathf.RoundToInt(rbody.velocity.magnitude * 3.6f); // Convert back to km/h

        // Torque is cut, not reversed, at the cap or while braking, so the car coasts instead of
        // driving against its brakes.
        if (currentSpeed < maxSpeed && IsBraking == false)
        {
            frontLeftWheel.motorTorque = motorForce * 1;
            frontRightWheel.motorTorque = motorForce * 1;
            rearLeftWheel.motorTorque = motorForce * 1;
            rearRightWheel.motorTorque = motorForce * 1;

        }
        else
        {
            frontLeftWheel.motorTorque = 0;
            frontRightWheel.motorTorque = 0;
            rearLeftWheel.motorTorque = 0;
            rearRightWheel.motorTorque = 0;
        }
    }

    public void UpdateWheelPoses()
    {
        // A wheel with no mesh assigned is skipped, but its collider still acts on the physics.
        if (frontRightWheelMesh != null)
            UpdateWheelPose(frontRightWheel, frontRightWheelMesh);
        if (frontLeftWheelMesh != null)
            UpdateWheelPose(frontLeftWheel, frontLeftWheelMesh);
        if (rearLeftWheelMesh != null)
            UpdateWheelPose(rearLeftWheel, rearLeftWheelMesh);
        if (rearRightWheelMesh != null)
            UpdateWheelPose(rearRightWheel, rearRightWheelMesh);

    }

    public void UpdateWheelPose(WheelCollider collider, Transform wheelTransform)
    {
        Vector3 _pos = wheelTransform.position;
        Quaternion _quat = wheelTransform.rotation;

        // GetWorldPose overwrites both out values, so the reads from the transform above only give
        // the variables a starting value.
        collider.GetWorldPose(out _pos, out _quat);
        wheelTransform.rotation = _quat;
        wheelTransform.position = _pos;
    }

    public void Braking()
    {
        if (isBraking)
        {
            // Brake torque stays on a WheelCollider until it is changed, so the else branch has to
            // reset it to zero for the car to roll again.
            rearLeftWheel.brakeTorque = maxBrakeTorque;
            rearRightWheel.brakeTorque = maxBrakeTorque;
            frontLeftWheel.brakeTorque = maxBrakeTorque;
            frontRightWheel.brakeTorque = maxBrakeTorque;
        }
        else
        {
            rearLeftWheel.brakeTorque = 0;
            rearRightWheel.brakeTorque = 0;
            frontLeftWheel.brakeTorque = 0;
            frontRightWheel.brakeTorque = 0;
        }
    }

    public void StopCar(GameObject gameObject, bool stop)
    {
        // Compares instance IDs so that only the car named in the broadcast changes; stop true
        // brakes and false releases.
        if (gameObject.GetInstanceID() == this.gameObject.GetInstanceID())
        {
            isBraking = stop;
        }
    }
}
