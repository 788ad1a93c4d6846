/*
 * Drives a manual orbit camera around this rig. Input sets a move direction, a zoom and a mouse
 * delta; these become a world-space move target and a local camera offset held in _targetPos.
 * FixedUpdate advances the move target along the camera's heading, and LateUpdate eases the rig
 * toward that target and the camera toward its offset, lifting the camera above any surface under
 * it. Both steps are skipped while the AutomaticCameraMovement on this object is enabled. Setting
 * CurrentZoom or MouseDelta recomputes the offset at once.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class PlayerMovement : MonoBehaviour
{
    private Camera _camera;

    [SerializeField]
    private float _lookOffSet = 1.0f;

    [SerializeField]
    private float _distance = 10f;

    [SerializeField]
    private float _cameraSpeed = 4f;

    private float _targetSpeed = 4f;

    [SerializeField]
    private float _maxSpeed = 350.0f;

    [SerializeField]
    private float _edgeThreshold = 10.0f;

    [SerializeField]
    private float _zoomMin = 1f;

    [SerializeField]
    private float _zoomMax = 100f;

    public float Distance { get => _distance; set => _distance = value; }

    [SerializeField]
    private Quaternion _cameraDirection;

    private Vector2 _moveDirection;
    public Vector2 MoveDirection { get => _moveDirection; set => _moveDirection = value; }

    private Vector3 _moveTarget;




    private Vector2 _screenSize;
    private Vector2 _edgePos;
    private Vector2 _mousePos;
    public Vector2 MousePos { get => _mousePos; set => _mousePos = value; }


    private float _currentZoom;
    public float CurrentZoom { get => _currentZoom; set { _currentZoom = value; UpdateCameraDistance(); } }

    private Vector3 _targetPos;

    [SerializeField]
    private float _mouseSensitivity = 5f;

    private Vector2 _mouseDelta;

    public Vector2 MouseDelta
    {
        get => _mouseDelta;
        set { _mouseDelta = value; UpdateCameraDirection(); UpdateCameraDistance(); }
    }

    private Quaternion _cameraRotation;
    public Quaternion CameraRotation { get => _cameraRotation; set => _cameraRotation = value; }

    [SerializeField]
    private int _cameraDirectionByKey = 0;
    public int CameraDirectionByKey
    {
        get => _cameraDirectionByKey;
        set
        {
            _cameraDirectionByKey = value;
        }
    }

    private bool _sprint = false;

    public bool Sprint { get => _sprint; set => _sprint = value; }

    private AutomaticCameraMovement _autoCamera;

    private void Awake()
    {
        _camera = Camera.main;
        _screenSize = new Vector2(Screen.width, Screen.height);
        // _edgeThreshold is a percentage of screen size: a value of 10 on a 1920x1080 screen gives
        // an edge band of 192 by 108 pixels. The screen size is read only here.
        _edgePos = _screenSize * (_edgeThreshold / 100f);
        _moveTarget = transform.position;

        // The saved sensitivity replaces the inspector value and falls back to 1 when nothing is
        // stored.
        _mouseSensitivity = PlayerPrefs.GetFloat("MouseSensitivity", 1); 

        _autoCamera = GetComponent<AutomaticCameraMovement>();

        SetupCameraAtStart();
    }

    private void SetupCameraAtStart()
    {
        UpdateCameraDistance();
        UpdateCameraDirection();
        _camera.transform.localPosition = _targetPos;
        _cameraRotation = Quaternion.LookRotation(Vector3.Normalize(transform.position - _camera.transform.position), Vector3.up);
        _camera.transform.rotation = _cameraRotation;
    }

    void FixedUpdate()
    {
        // While the automatic camera is enabled it controls the view, so manual movement is
        // paused.
        if (_autoCamera.enabled) return;

        MoveCamera();
    }

    private void LateUpdate()
    {
        if (_autoCamera.enabled) return;

        UpdateCameraSpeed();
        UpdateCameraPosition();
        // Eases the rig toward its target; at 60 fps the factor is about 0.067 per frame.
        transform.position = Vector3.Lerp(transform.position, _moveTarget, Time.deltaTime * 4);
    }

    private void UpdateCameraPosition()
    {
        // The world position the camera aims for, taken from its local offset.
        Vector3 hitPoint = transform.TransformPoint(_targetPos);

        // Checks for any collider within 10 units of the wanted position before running the sphere
        // cast.
        if (Physics.CheckSphere(hitPoint, 10.0f))
        {
            RaycastHit hit;
            // This mask leaves layers 2, 4, 5, 6, 7, 8, 9 and 11 out of the ground probe.
            int layerMask = ~(1 << 2) & ~(1 << 4) & ~(1 << 5) & ~(1 << 6) & ~(1 << 7) & ~(1 << 8) & ~(1 << 9) & ~(1 << 11);
            // Casts a 10-unit sphere downward from 50 units above the wanted point, over 100
            // units, so it can find surfaces from 50 units above the point to 50 units below it.
            Physics.SphereCast(hitPoint + Vector3.up * 50.0f, 10.0f, Vector3.down, out hit, 100.0f, layerMask);

            // When the surface is at or above the wanted height, the camera is lifted to 10 units
            // above that surface instead. If the cast hits nothing, hit.point is the zero vector.
            if(hit.point.y >= hitPoint.y)
            {
                Vector3 heightPos = hitPoint;
                heightPos.y = hit.point.y + 10.0f;
                // Lerps in world space toward the lifted point, covering a quarter of the gap each
                // frame.
                _camera.transform.position = Vector3.Lerp(_camera.transform.position, heightPos, 0.25f);
            }
            else
            {
                _camera.transform.localPosition = Vector3.Lerp(_camera.transform.localPosition, _targetPos, 0.25f);
            }
        }
        else
        {
            _camera.transform.localPosition = Vector3.Lerp(_camera.transform.localPosition, _targetPos, 0.25f);
        }

        _cameraRotation = Quaternion.LookRotation(Vector3.Normalize(transform.position - _camera.transform.position), Vector3.up);
        _camera.transform.rotation = _cameraRotation;
    }

    private void MoveCamera()
    {
        Quaternion camRot = _cameraDirection;
        // Zeroing x and z and renormalising keeps only the yaw, so movement stays level whatever
        // the pitch.
        camRot.x = camRot.z = 0;
        camRot = camRot.normalized;

        // _cameraSpeed is divided by 100 each step: at speed 50 and full input, the target moves
        // 0.5 units per FixedUpdate.
        _moveTarget += (camRot * Vector3.forward * _moveDirection.y + camRot * Vector3.right * _moveDirection.x) * (_cameraSpeed / 100.0f);
        // Keeps the target inside a 0 to 1000 square on X and Z; Y is left unchanged.
        _moveTarget.x = Mathf.Clamp(_moveTarget.x, 0, 1000);
        _moveTarget.z = Mathf.Clamp(_moveTarget.z, 0, 1000);

    }

    private void UpdateCameraDistance()
    {
        // CurrentZoom is subtracted on every call, including calls from the MouseDelta setter, so
        // a nonzero zoom keeps being applied until it is set back to zero.
        _distance -= CurrentZoom;
        _distance = Mathf.Clamp(_distance, _zoomMin, _zoomMax);
        // The offset sits _lookOffSet above the rig and _distance back along the camera direction;
        // with offset 1, distance 10, pitch 45 degrees and zero yaw, it comes to about (0, 8.07,
        // -7.07).
        _targetPos = (Vector3.up) * _lookOffSet + (_cameraDirection * Vector3.back) * _distance;
    }

    private void UpdateCameraDirection()
    {
        Vector3 direction = _cameraDirection.eulerAngles;
        // Mouse Y changes the pitch and mouse X changes the yaw, each scaled by the sensitivity.
        direction.x -= MouseDelta.y * _mouseSensitivity;
        direction.y += MouseDelta.x * _mouseSensitivity;

        // Pitch is kept between 15 and 89.9 degrees, so the camera stays above the rig and never
        // reaches straight down.
        direction.x = Mathf.Clamp(direction.x, 15f, 89.9f);

        _cameraDirection = Quaternion.Euler(direction);
    }

    /// <summary>
    /// Turns the camera direction as if the camera were moved vertically by _cameraDirectionByKey /
    /// 2.5 units while still looking at the rig.
    /// </summary>
    private void UpdateCameraDir()
    {
        // Create a direction vector based on the "Up" input
        Vector3 camPos = _camera.transform.position + (Vector3.up * _cameraDirectionByKey / 2.5f);
        Vector3 direction = Quaternion.LookRotation(Vector3.Normalize(transform.position - camPos)).eulerAngles;

        // Clamp the X-axis rotation between 25 and 90 degrees for top-down camera control
        direction.x = Mathf.Clamp(direction.x, 25f, 89.9f);

        _cameraDirection = Quaternion.Euler(direction);

        // Distance is measured again only when the pitch is above its 25-degree floor, and is
        // clamped to the range 1 to 100.
        if(direction.x > 25)
        {
            _distance = Vector3.Distance(transform.position, camPos);
            _distance = Mathf.Clamp(_distance, 1, 100);
        }
    }

    private void UpdateCameraSpeed()
    {
        if(_sprint)
        {
            _targetSpeed = _maxSpeed;
        }
        else
        {
            // Without sprint, speed follows distance: a distance of 0 gives 5, 4 gives 23, and 10
            // or more gives 50, because Lerp clamps t to the range 0 to 1.
            _targetSpeed = Mathf.Lerp(5, 50, _distance / 10);
        }

        // Eases a quarter of the way to the target speed each frame, so speed changes smoothly.
        _cameraSpeed = Mathf.Lerp(_cameraSpeed, _targetSpeed, 0.25f);
    }

    // pC kamera
    public void UpdateMouseDirection(bool scrollDown)
    {
        if(!scrollDown) // JOS KÄYTTÄJÄ TEKI JONKIN HIIREN LIIKKEEN MUU KUIN ALAS SCROLL
        {
            // Jos mouse position 20 yksikön sisällä jostain reunasta (kameran suuntaan liikkumiselle)
            if ((_mousePos.x < _edgePos.x || _mousePos.y < _edgePos.y || _mousePos.x > _screenSize.x - _edgePos.x) || _mousePos.y > _screenSize.y - _edgePos.y)
            {
                // This is the cursor position minus the screen centre, normalised.
                _moveDirection = -(_screenSize / 2.0f - _mousePos).normalized;
            }
        }
        // NUOLET
        // Mouse position etäisyys ruudukon laidasta
        float x = _mousePos.x < _screenSize.x / 2f ? _edgePos.x - _mousePos.x : _mousePos.x + _edgePos.x - _screenSize.x; 
        // x and y measure how far the cursor has gone into the nearest band and are positive only
        // inside it; on a screen 1920 wide with a 192 band, a cursor at x 96 gives 96.
        float y = _mousePos.y < _screenSize.y / 2f ? _edgePos.y - _mousePos.y : _mousePos.y + _edgePos.y - _screenSize.y;

        // Each depth is scaled to a 0 to 1 share of the band. The length of the result, up to
        // about 1.41 in a corner, scales any move direction, so movement is zero away from the
        // edges and fastest at the very edge.
        Vector2 scrollStage = new Vector2(Mathf.Clamp(x / _edgePos.x, 0, 1), Mathf.Clamp(y / _edgePos.y, 0, 1));
        _moveDirection *= scrollStage.magnitude;
    }

}
