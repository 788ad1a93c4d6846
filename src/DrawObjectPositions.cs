using System.Collections.Generic;
using UnityEngine;

/*
 This script is left here for the legacy purposes, and may be used as an example on how to create object in positions and if its needed
called from another class.
 
 */
public class DrawObjectPositions : MonoBehaviour
{
    [SerializeField]
    private List<GameObject> prefabObjects = new List<GameObject>();

    [SerializeField]
    private List<Transform> locations = new List<Transform>();
    private List<Transform> pickedLocations = new List<Transform>();

    private int pickedLocationsCount;
    // Start is called before the first frame update
    void Start()
    {
        DrawNewLocations();
        if (pickedLocations.Count > 0)
        {
            CreateObjects();
        }
    }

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
                // The integer Range is exclusive at the top, so from n locations between 1 and n-1
                // are picked and all n are never used together.
                pickedLocationsCount = Random.Range(1, locations.Count);

                // Duplicate draws are discarded, so the loop repeats until enough distinct
                // locations are collected. The count is always below the location total, so it
                // ends.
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
        int randLocNum = Random.Range(0, locations.Count);
        Transform loc = locations[randLocNum];


        if (!pickedLocations.Contains(loc))
        {
            pickedLocations.Add(loc);
        }
    }

    /// <summary>
    /// Each chosen location gets one randomly chosen prefab, parented under this object. An empty
    /// prefab list throws here.
    /// </summary>
    private void CreateObjects()
    {
        for (int i = 0; i < pickedLocations.Count; i++)
        {
            Transform loc = pickedLocations[i];
            int randObj = Random.Range(0, prefabObjects.Count);

            Instantiate(prefabObjects[randObj], loc.position, loc.rotation, transform);
        }
    }
}
