/*
 * CreateObjects picks a random set of distinct locations and instantiates a randomly chosen prefab
 * at each one, parented to this transform. The instances are collected in CreatedObjects. Picked
 * locations and created objects are kept between calls, so a later call instantiates again at
 * every location picked so far and appends to the same list it returns.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrawObjects : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> prefabObjects = new List<GameObject>();

    [SerializeField]
    private List<Location> locations = new List<Location>();
    private List<Location> pickedLocations = new List<Location>();

    private int pickedLocationsCount;
    private List<GameObject> createdObjects = new List<GameObject>();
    public List<GameObject> CreatedObjects { get { return createdObjects; } }

    //Draw Location for objects
    private void DrawNewLocations()
    {
        try
        {
            if (locations.Count == 1)
            {
                PickOneLocation();
            }
            else if (locations.Count > 1)
            {
                // The upper bound is exclusive, so with 4 locations between 1 and 3 are picked,
                // never all of them.
                pickedLocationsCount = UnityEngine.Random.Range(1, locations.Count);

                // The loop repeats until enough distinct locations are collected, because a
                // duplicate draw adds nothing.
                while (pickedLocations.Count < pickedLocationsCount)
                {
                    PickRandomLocation();
                }
            }
        }
        catch (System.Exception ex)
        {
            Debug.LogError("GetWorkCardObjects: " + ex.Message);
        }

    }

    private void PickOneLocation()
    {
        pickedLocations.Add(locations[0]);
    }

    private void PickRandomLocation()
    {
        int randLocNum = UnityEngine.Random.Range(0, locations.Count);
        Location loc = locations[randLocNum];

        // Location does not override equality, so this compares references.
        if (!pickedLocations.Contains(loc))
        {
            pickedLocations.Add(loc);
        }
    }

    public List<GameObject> CreateObjects()
    {
        DrawNewLocations();

        for (int i = 0; i < pickedLocations.Count; i++)
        {
            Location loc = pickedLocations[i];
            int randObj = UnityEngine.Random.Range(0, prefabObjects.Count);

            // Each location gets its own prefab draw, so one prefab may appear several times.
            GameObject obj = Instantiate(prefabObjects[randObj], loc.Position, loc.Rotation, transform);
            createdObjects.Add(obj);
        }
        return createdObjects;
    }
}
