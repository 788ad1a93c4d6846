/*
 * Drags this rigidbody object with the mouse: a click on it sets the grabbed flag, while held it
 * eases toward a point off the surface under the cursor, and on release it is thrown with the
 * motion FixedUpdate measured. Constraints and collider are set from the flag every frame.
 */
using UnityEngine;

public class DraggableObject : MonoBehaviour
{
    private Rigidbody rb;
    private Collider collider;
    private bool _isGrabbed;
    private float _distance;
    private float _yPos;

    private Vector3 _grabOffset;

    private Vector3 _prevPos;
    private Vector3 _currentPos;
    private Vector3 _deltaPos;

    private Vector3 _targetPos;



    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        collider = GetComponent<Collider>();
    }

    // Update is called once per frame
    void Update()
    {
        CheckGrab();
        MoveObject();
    }

    private void CheckGrab()
    {
        RaycastHit hit;
        Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000);
        if (Input.GetMouseButtonDown(0))
        {
            
            if (hit.transform == transform)
            {
                _isGrabbed = true;
                // Offset from the hit point to the pivot keeps the pivot from snapping under the
                // cursor.
                _grabOffset = hit.transform.position - hit.point;
                _distance = Vector3.Distance(transform.position, Camera.main.transform.position);
            }

        }
        if (Input.GetMouseButtonUp(0) && _isGrabbed)
        {

            _isGrabbed = false;
            rb.isKinematic = false;
            collider.enabled = true;
            rb.AddForce(_deltaPos * 5, ForceMode.VelocityChange);
        }
    }

    private void FixedUpdate()
    {
        _currentPos = transform.position;

        _deltaPos = _currentPos - _prevPos;

        _prevPos = _currentPos;
    }

    private void MoveObject()
    {
        if (_isGrabbed)
        {
            rb.constraints = RigidbodyConstraints.FreezePosition;
            // With its own collider off, the ray below hits the surfaces behind the object rather
            // than the object itself.
            collider.enabled = false;

            RaycastHit hit;
            if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 1000))
            {
                _targetPos = hit.point + hit.normal * 5f + _grabOffset;
            }

            // Covers 2.5% of the remaining gap per frame, e.g. 10 units away moves 0.25 units; if
            // the ray missed, the previous target is kept.
            transform.position = Vector3.Lerp(transform.position, _targetPos, 0.025f);
        }
        else
        {
            rb.constraints = RigidbodyConstraints.None;
            collider.enabled = true;
        }
    }


}
