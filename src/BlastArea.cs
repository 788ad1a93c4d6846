using System.Collections.Generic;
using UnityEngine;

public class BlastArea : MonoBehaviour
{
    [SerializeField]
    private Collider blastAreaCollider;

    private TaskObject taskObject;
    private List<GameObject> taskGameObjectList;
    private GameObject taskGameObject;

    private bool check = false;

    /// <summary>
    /// This returns true as soon as any stored object's position lies inside the collider's
    /// axis-aligned bounds. It is false for a different task object.
    /// </summary>
    public bool CheckIfObjectIsInsideArea(TaskObject taskObject)
    {
         
        if (this.taskObject == taskObject)
        {
            foreach(GameObject obj in taskGameObjectList)
            {
                // for all task object GameObject inside Task;
                if (blastAreaCollider.bounds.Contains(obj.transform.position))
                {
                    // if they are inside blast area, return true;
                    return true;
                }
            }
            
        }
        return false;
    }

    public void SetTaskObjects(TaskObject taskOb, List<GameObject> list)
    {
        taskObject = taskOb;
        taskGameObjectList = list;
        check = true;
    }

    /// <summary>
    /// The single object also becomes the list that CheckIfObjectIsInsideArea reads, replacing
    /// any earlier one.
    /// </summary>
    public void SetTaskObject(TaskObject taskOb, GameObject ob)
    {
        taskObject = taskOb;
        taskGameObject = ob;
        taskGameObjectList = new List<GameObject> { ob };
        check = true;
    }
}
