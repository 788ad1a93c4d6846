/*
 * Holds one scene-wide instance that routes clicks and hovers from the player controller into
 * TaskManager selection state and the UIManager popup, and forwards control-mode and
 * automatic-camera changes to the serialized components. Selection works through the shared
 * TaskManager fields SelectedTaskObject, SelectedObject and HighlightedTask. The order of reset,
 * assignment and popup calls matters because UIManager only changes the popup while a task object
 * is selected.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    private static GameManager instance = null;
    [SerializeField] private PlayerController playerController;
    [SerializeField] private PlayerMovement playerMovement;
    [SerializeField] private AutomaticCameraMovement automaticCameraMovement;
    [SerializeField] private CarCreator carCreator;
    public bool gamePaused;

    private GameObject currenHighlightObj = null;

    /// <summary>
    /// Null until the first GameManager's Awake has run.
    /// </summary>
    public static GameManager Instance
    {
        get
        {
            return instance;
        }
    }

    public PlayerController PlayerController
    {
        get => playerController;
        set => playerController = value;
    }

    public CarCreator CarCreator
    {
        get => carCreator;
        set => carCreator = value;
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != null)
        {
            // A later GameManager destroys its whole GameObject, so the first one stays the
            // instance.
            GameObject.Destroy(this.gameObject);
        }
    }

    private void ChangeTimeScale(bool pause)
    {
        if (pause)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }
    }

    private void Update()
    {
        if (playerMovement != null)
        {
            // Recomputed every frame: the game counts as paused whenever player movement is
            // disabled.
            gamePaused = !playerMovement.enabled;

        }
    }

    /// <summary>
    /// Called from playercontroller when clicking task object.
    /// </summary>
    /// <param name="taskObject">taskObject</param>
    /// <param name="selectedObj">clicked object</param>
    public void SelectTaskObject(TaskObject taskObject, GameObject selectedObj)
    {
        // A null task object clears the selection; the popup is hidden before the reset, while a
        // selection still exists for UIManager's check.
        if (taskObject == null)
        {
            UIManager.Instance.UpdateTaskPopupMenuState(false);
            TaskManager.Instance.ResetSelectedTaskObjectDataAndUI();
        }
        else if (taskObject != TaskManager.Instance.SelectedTaskObject)
        {
            // Reset previous selection
            if (TaskManager.Instance.SelectedTaskObject != null)
            {
                // Reset runs before the new assignment so it acts on the previous selection.
                TaskManager.Instance.ResetSelectedTaskObjectDataAndUI();
            }

            // Select new object
            TaskManager.Instance.SelectedTaskObject = taskObject;
            TaskManager.Instance.SelectedObject = selectedObj;
            // if object is not null
            if (taskObject != null)
            {
                // if object has single task, do it
                if (taskObject.MultipleTasks == false)
                {
                    // Single-task objects are selected without a GameObject; multi-task ones also
                    // receive the clicked GameObject.
                    taskObject.SelectObject();
                    // else popup task menu if there is multiple tasks
                }
                else
                {
                    taskObject.SelectObject(selectedObj);
                }
                // Shown only after SelectedTaskObject is assigned, since UIManager ignores the
                // call otherwise.
                UIManager.Instance.UpdateTaskPopupMenuState(true);
            }
            // else remove all
            else
            {
                UIManager.Instance.UpdateTaskPopupMenuState(false);
                TaskManager.Instance.TaskMode = TaskMode.None;
            }
        }
        else
        {
            if (taskObject != null)
            {
                // Clicking the already selected task object runs its task.
                taskObject.DoTask();
            }

            // Same task object but a different GameObject: if it belongs to the task's object
            // list, the selection moves to it and the task runs; otherwise the selection is
            // rebuilt around it.
            if (selectedObj != TaskManager.Instance.SelectedObject)
            {
                if (TaskManager.Instance.SelectedTaskObject.TaskObjectList.Contains(selectedObj))
                {
                    TaskManager.Instance.SelectedObject = selectedObj;
                    if (taskObject.MultipleTasks)
                    {
                        taskObject.SelectObject(selectedObj);
                    }
                    taskObject.DoTask();
                }
                else
                {
                    TaskManager.Instance.ResetSelectedTaskObjectDataAndUI();

                    TaskManager.Instance.SelectedTaskObject = taskObject;
                    TaskManager.Instance.SelectedObject = selectedObj;
                    taskObject.SelectObject(selectedObj);
                    UIManager.Instance.UpdateTaskPopupMenuState(true);
                }
            }
        }
    }

    /// <summary>
    /// Called from playercontroller when clicking target object.
    /// </summary>
    /// <param name="targetObject">targetObject</param>
    public void SelectTargetObject(TargetObject targetObject)
    {
        // If object is right for currently  selected task
        if (TaskManager.Instance.SelectedTaskObject == targetObject.TaskObject)
        {
            // A target acts only when its task object is the current selection.
            targetObject.DoTask();
        }
        // else wrong place
        else
        {
            // Nothing happens
        }
    }

    /// <summary>
    /// Hover handling highlights an unselected task object, hides the previous highlight only while
    /// nothing is selected, and on a null hover deselects the old highlight unless it is the
    /// selection. HighlightedTask is overwritten at the end in every case, including with null.
    /// </summary>
    public void SetHighlightedObject(TaskObject taskObject, GameObject higlightedGO)
    {
        // If object is not current selection
        if (TaskManager.Instance.SelectedTaskObject == null || taskObject != TaskManager.Instance.SelectedTaskObject)
        {
            // If object is not null
            if (taskObject != null && higlightedGO != null)
            {
                // Highlight material
                taskObject.HighlightObject(higlightedGO);
                // If highlightedTask was another
                if (TaskManager.Instance.HighlightedTask != taskObject && TaskManager.Instance.SelectedTaskObject == null)
                {
                    // Remove previous material
                    if (TaskManager.Instance.HighlightedTask != null)
                        TaskManager.Instance.HighlightedTask.HideMaterial();
                }
            }
            // else
            else
            {
                // If highlightedTask was something and not current selection
                if (TaskManager.Instance.HighlightedTask != null && TaskManager.Instance.HighlightedTask != TaskManager.Instance.SelectedTaskObject)
                {
                    // Deselect HighlightedTask
                    TaskManager.Instance.HighlightedTask.DeselectObject();
                }
            }
        }
        // Set taskObject's HighlightedTask, it can be even null
        TaskManager.Instance.HighlightedTask = taskObject;
    }

    /// <summary>
    /// These three forward to the player controller through the property, so they need it assigned.
    /// </summary>
    public void EnableDialogueControls()
    {
        PlayerController.EnableDialogueControls();
    }

    public void EnableExplosionControls()
    {
        PlayerController.EnableExplosionControls();
    }

    public void EnablePlayerControls()
    {
        PlayerController.EnablePlayerControls();
    }

    public void ChangeAutomaticCameraActivity(bool enable)
    {
        // Disabling the component stops the automatic camera's Unity update callbacks.
        automaticCameraMovement.enabled = enable;
    }

    public void SetAutomaticCameraTarget(Vector3 autoPos, float autoDistance)
    {
        automaticCameraMovement.AutoPos = autoPos;
        automaticCameraMovement.AutoDistance = autoDistance;

    }

    public void SetPlayerPositionToAutomaticCamera()
    {
        // Copies the player's position and the player camera's rotation and distance into the
        // automatic camera target.
        automaticCameraMovement.AutoPos = playerMovement.gameObject.transform.position;
        automaticCameraMovement.AutoRot = playerMovement.CameraRotation;
        automaticCameraMovement.AutoDistance = playerMovement.Distance;
    }
}
