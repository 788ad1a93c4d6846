/*
 * Moves a camera rig in which this object is a ground pivot and the serialized camera orbits it at
 * _distance along the back vector of _cameraDirection. Each Update does nothing while locked, and
 * only glides toward AutoPos and AutoDistance while MovingCameraToPosition is set. Otherwise it
 * runs in a fixed order: set the speed, read edge scrolling and keys into _movement, move the
 * pivot, read middle-mouse orbit and wheel zoom, then place and aim the camera. ScrollEdges writes
 * _movement and MoveCamera reads it and decays it, so the two must stay in that order.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour
{
    [SerializeField]
    private Camera _camera;

    /// <summary>
    /// Read only in Start, so a later change of resolution does not update it or the scroll border.
    /// </summary>
    private Vector2 _screenSize;
    /// <summary>
    /// Border width as a percent of each screen side; 10 on a 1920x1080 screen gives _edgePos (192,
    /// 108).
    /// </summary>
    [SerializeField]
    private float _edgeThreshold = 10; // percentage

    [SerializeField]
    private float _distance = 10;
    [SerializeField]
    private float _mouseSensitivity = 5;

    /// <summary>
    /// Planar move request: x is right and y is forward, mostly in -1..1. It persists between
    /// frames.
    /// </summary>
    private Vector2 _movement;

    private float _cameraSpeed = 4;
    private float _targetSpeed = 4;

    [SerializeField]
    private bool _lockCamera = false;
    public bool LockCamera { get { return _lockCamera; } set { _lockCamera = value; } }

    private Vector3 _targetPos;

    private bool _movingCameraToPosition = false;
    public bool MovingCameraToPosition { get { return _movingCameraToPosition; } set { _movingCameraToPosition = value; } }

    private Vector2 _edgePos;

    [SerializeField]
    private Vector3 _autoPos;
    public Vector3 AutoPos { get { return _autoPos; } set { _autoPos = value; } }

    [SerializeField]
    private float _autoDistance;
    public float AutoDistance { get { return _autoDistance; } set { _autoDistance = value; } }
    /// <summary>
    /// Orbit rotation of the camera around the pivot; both orbit paths clamp its pitch to 25..89.9
    /// degrees.
    /// </summary>
    [SerializeField]
    private Quaternion _cameraDirection; // quaternion is rotation data in transform component

    public float Distance => _distance;

    private void Start()
    {
        _screenSize = new Vector2(Screen.width, Screen.height);
        _edgePos = _screenSize * (_edgeThreshold / 100);
    }

    private void Update()
    {
        // A locked camera skips even the final placement, so the camera stays wherever it is.
        if (_lockCamera) return;
        if (_movingCameraToPosition)
        {
            AutomaticCameraMovement();
            return;
        }

        CalculateSpeed();
        ScrollEdges();
        MoveCamera();
        HandleMouseInput();
        RaiseLowerCamera();
        UpdateCameraTransform();
    }

    private void CalculateSpeed()
    {
        // Lerp clamps t to 0..1, so zoom sets speed: distance 1 gives 9.5, 5 gives 27.5, and 10 or
        // more gives 50.
        float speed = Mathf.Lerp(5f, 50f, _distance / 10);

        // While orbiting with the middle button and no movement keys held, the speed eases to zero
        // so the pivot stops drifting.
        if (Input.GetMouseButton(2) && Input.GetAxis("Horizontal") == 0 && Input.GetAxis("Vertical") == 0)
        {
            _targetSpeed = 0f;
        }
        else
        {
            _targetSpeed = speed;
        }

        // Eases 2.5% of the gap per frame, so the rate depends on frame rate.
        _cameraSpeed = Mathf.Lerp(_cameraSpeed, _targetSpeed, 0.025f);
    }

    private void ScrollEdges()
    {
        Vector2 mousePos = Input.mousePosition;

        if (!Input.GetMouseButton(2) && (mousePos.x < _edgePos.x || mousePos.y < _edgePos.y || (mousePos.x > _screenSize.x - _edgePos.x) || mousePos.y > _screenSize.y - _edgePos.y))
        {
            // Direction from the screen centre toward the cursor, of unit length.
            _movement = -(_screenSize / 2 - mousePos).normalized;
        }

        // How deep the cursor is inside the left or right strip: with width 1920 and edge 192, x
        // 100 gives 92 and x 1900 gives 172, while any point outside both strips gives a negative
        // value.
        float h = mousePos.x < _screenSize.x / 2 ? _edgePos.x - mousePos.x : mousePos.x + _edgePos.x - _screenSize.x;
        float v = mousePos.y < _screenSize.y / 2 ? _edgePos.y - mousePos.y : mousePos.y + _edgePos.y - _screenSize.y;

        // Each depth is scaled to 0..1. With the cursor outside every strip both are 0, which
        // clears leftover movement; a corner can reach a magnitude of about 1.41.
        Vector2 scrollStage = new Vector2(Mathf.Clamp(h / _edgePos.x, 0f, 1f), Mathf.Clamp(v / _edgePos.y, 0f, 1f));

        _movement *= scrollStage.magnitude;

        // Keyboard axes are applied after the edge scaling, so they replace that component at full
        // strength.
        if (Input.GetAxis("Horizontal") != 0)
        {
            _movement.x = Input.GetAxis("Horizontal");
        }
        if (Input.GetAxis("Vertical") != 0)
        {
            _movement.y = Input.GetAxis("Vertical");
        }
    }

    private void MoveCamera()
    {
        // Zeroing x and z of the rotation built from pitch and yaw, then renormalizing, leaves
        // only the yaw. This keeps forward motion level whatever the pitch.
        Quaternion rot = _cameraDirection;
        rot.x = rot.z = 0;
        rot = rot.normalized;

        // The step is per frame, not per second: speed 50 with movement 1 moves the pivot 0.5
        // units each frame.
        transform.position += (rot * Vector3.forward * _movement.y + rot * Vector3.right * _movement.x) * (_cameraSpeed / 100);
        _movement = Vector3.Lerp(_movement, Vector3.zero, 0.025f);
    }

    private void AutomaticCameraMovement()
    {
        transform.position = Vector3.Lerp(transform.position, _autoPos, 0.05f);

        // Pivot and zoom both close 5% of the gap each frame. The camera's rotation is not updated
        // on this path.
        _distance = Mathf.Lerp(_distance, _autoDistance, 0.05f);

        _targetPos = transform.position + (_cameraDirection * Vector3.back) * _distance;

        _camera.transform.position = Vector3.Slerp(_camera.transform.position, _targetPos, 0.25f);
    }

    private void HandleMouseInput()
    {
        if (Input.GetMouseButton(2))
        {
            // Euler angles come back in 0..360, and the clamp keeps the pitch between 25 and 89.9
            // degrees.
            Vector3 angles = _cameraDirection.eulerAngles;

            angles.x -= Input.GetAxis("Mouse Y") * _mouseSensitivity;
            angles.y += Input.GetAxis("Mouse X") * _mouseSensitivity;
            angles.x = Mathf.Clamp(angles.x, 25, 89.9f);

            _cameraDirection = Quaternion.Euler(angles);
            // The cursor is locked while dragging and freed on the frame the button is released.
            Cursor.lockState = CursorLockMode.Locked;
        }

        if (Input.GetMouseButtonUp(2))
        {
            Cursor.lockState = CursorLockMode.None;
        }

        // Each wheel step changes the distance by its delta, kept within 1..100.
        _distance -= Input.mouseScrollDelta.y;
        _distance = Mathf.Clamp(_distance, 1, 100);
    }

    private void RaiseLowerCamera()
    {
    }

    private void UpdateCameraTransform()
    {
        RaycastHit hit;
        // Looks for geometry between the pivot and the intended camera spot; when nothing is hit,
        // hit.transform stays null.
        Physics.Raycast(transform.position, _cameraDirection * Vector3.back, out hit, _distance);

        if (hit.transform != null)
        {
            Collider collider = hit.transform.GetComponent<Collider>();

            // Height test from the hit object's Y scale plus its Y position. A camera below that
            // moves to the hit point, one unit out along the surface normal.
            float scale = collider.transform.localScale.y + hit.transform.position.y;

            if (_camera.transform.position.y < scale)
            {
                _targetPos = hit.point + hit.normal; // move camera to the collision point
            }
            else
            {
                _targetPos = transform.position + (_cameraDirection * Vector3.back) * _distance;
            }
        }
        else
        {
            _targetPos = transform.position + (_cameraDirection * Vector3.back) * _distance;
        }

        // q - camera down
        // e - camera up
        if (Input.GetKey(KeyCode.Q) || Input.GetKey(KeyCode.E))
        {
            // Q wins when both keys are held.
            int downUp = 0;

            if (Input.GetKey(KeyCode.Q))
            {
                downUp = -1;
            }
            else if (Input.GetKey(KeyCode.E))
            {
                downUp = 1;
            }

            // The camera is nudged 0.4 units down or up, and the direction from that point to the
            // pivot becomes the new view direction.
            Vector3 point = _camera.transform.position + Vector3.up * downUp / 2.5f;

            // calculate camera movement
            Vector3 eulers = Quaternion.LookRotation(Vector3.Normalize(transform.position - point)).eulerAngles;

            eulers.x = Mathf.Clamp(eulers.x, 25, 89.9f);

            _cameraDirection = Quaternion.Euler(eulers);

            // At the 25 degree limit the distance is left unchanged, so holding Q stops altering
            // the zoom there.
            if (eulers.x > 25)
            {
                _distance = Vector3.Distance(transform.position, point);
                _distance = Mathf.Clamp(_distance, 1, 100);
            }
        }

        // set camera position and rotation
        _camera.transform.position = Vector3.Slerp(_camera.transform.position, _targetPos, 0.25f);
        // The camera always faces the pivot, with world up.
        Quaternion look = Quaternion.LookRotation(Vector3.Normalize(transform.position - _camera.transform.position), Vector3.up);
        _camera.transform.rotation = look;
    }
}
