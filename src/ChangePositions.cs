/*
 * Location holds a serialized pose. ChangePositions listens to TaskManager.ChangeObjectLocations
 * while enabled, and on each event it snaps its transform to one of its configured locations,
 * chosen at random when there are several.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Location
{
    [SerializeField]
    private Vector3 position;
    [SerializeField]
    private Quaternion rotation;

    public Vector3 Position { get { return position; } set { position = value; } }
    public Quaternion Rotation { get { return rotation; } set { rotation = value; } }
}

public class ChangePositions : MonoBehaviour
{
    private Location pickedLocation;
    [SerializeField]
    private List<Location> locations = new List<Location>();

    private List<Location> pickedLocations = new List<Location>();
    private int pickedLocationsCount;
    // Start is called before the first frame update
    void Start()
    {
    }

    private void OnEnable()
    {
        // This is paired with the removal in OnDisable, so a disabled or destroyed object stops
        // receiving the static event.
        TaskManager.ChangeObjectLocations += DrawNewLocations;
    }

    private void OnDisable()
    {
        TaskManager.ChangeObjectLocations -= DrawNewLocations;
    }

    private void DrawNewLocations()
    {
        // With an empty list nothing is picked, and ChangeLocation applies whatever was picked
        // before.
        if (locations.Count == 1)
        {
            PickOneLocation();
        }
        else if (locations.Count > 1)
        {
            pickedLocationsCount = UnityEngine.Random.Range(1, locations.Count);

            PickRandomLocation();
        }
        ChangeLocation();
    }

    private void PickOneLocation()
    {
        pickedLocation = locations[0];
    }

    private void PickRandomLocation()
    {
        // Integer Random.Range excludes the upper bound, so any index from 0 to Count - 1 can come
        // up, and the same one can repeat across events.
        int randLocNum = UnityEngine.Random.Range(0, locations.Count);
        pickedLocation = locations[randLocNum];
    }

    private void ChangeLocation()
    {
        transform.position = pickedLocation.Position;
        transform.rotation = pickedLocation.Rotation;
    }
}
