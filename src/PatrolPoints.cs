/*
 * Holds the ordered waypoint transforms that Patrol cycles through by index.
 */
using System.Collections.Generic;
using UnityEngine;

public class PatrolPoints : MonoBehaviour
{
    [SerializeField]
    List<Transform> waypoints = new List<Transform>();

    public List<Transform> Waypoints
    {
        get { return waypoints; }
        set { waypoints = value; }
    }
}
