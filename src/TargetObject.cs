/*
 * Holds the selection visuals and the task link for one target. Selecting or highlighting turns on
 * its highlight and its optional area projector, and deselecting clears the linked TaskObject and
 * hides both. DoTask acts on the linked task's mode: it completes a build or dig task, or
 * deselects when the mode is None.
 */
using UnityEngine;

public class TargetObject : MonoBehaviour
{
    [SerializeField]
    private HighlightableObject highlightableObject;
    [SerializeField]
    private GameObject areaProjector;
    private Collider objectCollider;
    private TaskObject taskObject;

    public TaskObject TaskObject { get { return taskObject; } set { taskObject = value; } }
    public Collider ObjectCollider { get { return objectCollider; } }

    private int taskNum;
    private bool correctAns;
    [SerializeField]
    private bool insideArea;

    public bool InsideArea { get { return insideArea; } }

    private void Start()
    {
        objectCollider = GetComponent<Collider>();
    }

    public void DoTask()
    {
        if (taskObject != null)
        {
            if (taskObject.TaskMode == TaskMode.None)
            {
                // Mode None deselects, which also drops the task link.
                DeselectObject();
            }
            else if(taskObject.TaskMode == TaskMode.Build)
            {
                taskObject.TaskBuildCompleted();
            }
            else if(taskObject.TaskMode == TaskMode.Dig)
            {
                taskObject.TaskDigCompleted();
            }
        }
    }

    public void SelectObject()
    {
        highlightableObject.ShowSelection();
        if (areaProjector != null)
            areaProjector.SetActive(true);
    }

    public void HighlightObject()
    {
        highlightableObject.ShowHighlight();
        if (areaProjector != null)
            areaProjector.SetActive(true);
    }

    public void DeselectObject()
    {
        // Once the link is cleared, DoTask does nothing until a task is assigned again.
        taskObject = null;
        highlightableObject.HideMaterial();
        if (areaProjector != null)
            areaProjector.SetActive(false);
    }

    public void EnableColliderAndGravity(bool enable)
    {
        // Both components are looked up on each call rather than using the collider cached in
        // Start.
        GetComponent<Collider>().enabled = enable;
        GetComponent<Rigidbody>().useGravity = enable;
    }
}
