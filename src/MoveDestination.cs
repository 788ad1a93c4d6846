/*
 * Sends a NavMeshAgent toward a clicked point. While IsSelected is true, a left click that hits
 * any collider sets the target. Each frame after that the destination is reissued until the object
 * is within 0.5 units, which ends the move.
 */
using UnityEngine;
using UnityEngine.AI;

public class MoveDestination : MonoBehaviour
{
    private NavMeshAgent agent;
    private Camera mainCamera;

    private bool isSelected;
    private bool isMoving;//need it;
    private bool isRotating;

    private Vector3 targetPos;
    private Quaternion targetRot = Quaternion.identity;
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

    RaycastHit hit2;
    // Start is called before the first frame update
    void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        mainCamera = Camera.main;
        isSelected = false;
        isMoving = false;
        isRotating = false;

    }

    // Update is called once per frame
    void Update()
    {
        if(isSelected)
        {
            if(Input.GetMouseButtonDown(0))
            {
                HitDestinationPoint();
            }
        }

        if(isMoving)
        {
            MoveObject();   
        }
    }

    private void HitDestinationPoint()
    {
        // This raycast uses all layers and no distance limit, unlike the layer-9 casts used for
        // the cars.
        if(Physics.Raycast(mainCamera.ScreenPointToRay(Input.mousePosition), out RaycastHit hit))
        {
            targetPos = hit.point;
            isMoving = true;
            isRotating = true;
        }
    }

    private void UpdateRotation()
    {
        Vector3 directionToMouse = targetPos - transform.position;

        // Using Time.deltaTime as the interpolation factor turns about a deltaTime fraction of the
        // remaining angle each frame, roughly 1/60 at 60 fps. Translate then moves 2 units per
        // second along the new forward axis.
        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(directionToMouse), 1 * Time.deltaTime);
        

        transform.Translate(0, 0, Time.deltaTime * 2); 
    }

    private void MoveObject()
    {
        float distance = Vector3.Distance(targetPos, gameObject.transform.position);
        if(distance >= 0.5f)
        {
            agent.SetDestination(targetPos);

        }
        else
        {
            isMoving = false;
        }
    }
}
