/*
 * Passes the ObjectManager selection state on to a vehicle's move destination and car controller.
 * It sets or clears IsSelected on whichever of the two were found in Start.
 */
using UnityEngine;

public class VehicleObjectManager : ObjectManager
{
    [SerializeField] private MoveDestination moveDestination;

    private CarController carController;

    // Start is called before the first frame update
    void Start()
    {
        // Replaces any inspector-assigned destination with the first MoveDestination found on this
        // object or its children.
        moveDestination = GetComponentInChildren<MoveDestination>();
        carController = GetComponent<CarController>();
    }

    public override void SetSelected()
    {
        if (moveDestination != null)
        {
            moveDestination.IsSelected = true;
        }
        if (carController != null)
        {
            carController.IsSelected = true;
        }
    }

    public override void ClearSelection()
    {
        if (moveDestination != null)
        {
            moveDestination.IsSelected = false;
        }
        if (carController != null)
        {
            carController.IsSelected = false;
        }
    }
}
