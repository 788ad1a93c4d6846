/*
 * Eases a camera rig toward a pose set through AutoPos, AutoRot and AutoDistance, then slides it
 * by a decaying planar movement vector. Each fixed step first moves the rig and its distance
 * toward the auto values and places the main camera behind the rig along _cameraDirection, then
 * applies _movement and shrinks it.
 */
using UnityEngine;

public class AutomaticCameraMovement : MonoBehaviour
{
    // Variables
    private Camera _camera;

    [SerializeField]
    private float _distance = 10.0f;
    [SerializeField]
    private float _autoDistance;

    [SerializeField]
    private Vector3 _autoPos;
    [SerializeField]
    private Quaternion _autoRot;

    [SerializeField]
    private Quaternion _cameraDirection;

    private Vector2 _movement;

    private Vector3 _targetPos;

    private float _cameraSpeed = 4f;

    private bool _movingCameraToPosition = false;

    public bool MovingCameraToPosition
    {
        set => _movingCameraToPosition = value;
        get => _movingCameraToPosition;
    }

    public Vector3 AutoPos { get => _autoPos; set => _autoPos = value; }
    public Quaternion AutoRot { get => _autoRot; set => _autoRot = value; }
    public float AutoDistance { get => _autoDistance; set => _autoDistance = value; }

    void Start()
    {
        _camera = Camera.main;
    }

    void FixedUpdate()
    {
        CameraMovement();
        MoveCamera();
    }

   
    private void MoveCamera()
    {
        Quaternion camDir = _cameraDirection;
        // Zeroing x and z leaves only the yaw part of the direction, so movement stays horizontal;
        // normalizing turns it back into a unit rotation.
        camDir.x = camDir.z = 0;
        camDir = camDir.normalized;
        // With _cameraSpeed at 4, the step is scaled by 0.04.
        this.transform.position += ((camDir * Vector3.forward * _movement.y) + (camDir * Vector3.right * _movement.x)) * (_cameraSpeed /100);
        _movement = Vector3.Lerp(_movement, Vector3.zero, 0.025f);

    }

    private void CameraMovement()
    {
        this.transform.position = Vector3.Lerp(this.transform.position, _autoPos, 0.05f);
        _camera.transform.rotation = _autoRot;
        // Each step closes 5% of the remaining gap, so a distance of 10 easing toward 20 becomes
        // 10.5, then 10.975.
        _distance = Mathf.Lerp(_distance, _autoDistance, 0.05f);
        _targetPos = this.transform.position + _cameraDirection * Vector3.back * _distance;
        
        _camera.transform.position = Vector3.Slerp(_camera.transform.position, _targetPos, 0.25f);
    }

  
}
