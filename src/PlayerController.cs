/*
 * Routes Input System callbacks from a PlayerInput component: movement, zoom, rotation and sprint
 * go to PlayerMovement, clicks become sphere casts that select or highlight task and target
 * objects through GameManager, and dialogue clicks go to DialogueManager. Shared flags connect the
 * handlers. middleMouseDown, set by the rotate toggle or the rotate key, gates camera rotation and
 * cursor locking, and keysDown blocks mouse-driven direction while movement keys are held.
 * MousePos, kept current by OnMousePosition, is the screen point every cast uses, and the Enable
 * methods switch action maps so only one control set is live.
 */
using UnityEngine;
using UnityEngine.InputSystem;


/* 
 This script is created with the purpose of handling Player Input
 */
public class PlayerController : MonoBehaviour
{
    [SerializeField]
    private PlayerInput playerInput;

    [SerializeField]
    private PlayerMovement playerMovement;

    private Camera mainCamera;

    private Vector2 mousePos = new();

    // Checking the state
    private string actionMapPlayerControls = "Player";
    private string actionMapExplosionControls = "Explosion";
    private string actionMapDialogueControls = "Dialogue";

    private bool middleMouseDown = false;
    private bool keysDown = false;


    public Vector2 MousePos { get => mousePos; set => mousePos = value; }

    #region Layers
    private int objectSelectionLayer = 10;
    private int targetObjectLayer = 11;

    private int objectSelectionLayerMask;
    private int targetObjectLayerMask;

    private bool dragSelected = false;


    #endregion

    #region TaskObjects
    private TaskObject selectedTaskObject = null;
    private TargetObject selectedTargetObject = null;
    #endregion

    #region Input Actions

    #region Hit Detection
    [SerializeField] private float _sphereCastRadius = 1f;

    #endregion

    private void Awake()
    {
        // Serialized references take precedence, and components on the same GameObject are the
        // fallback.
        if (playerInput == null)
        {
            playerInput = GetComponent<PlayerInput>();
        }

        if (playerMovement == null)
        {
            playerMovement = GetComponent<PlayerMovement>();
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        mainCamera = Camera.main;
        // Layer 10 gives 1024 and layer 11 gives 2048; OR-ing the two masks lets one cast hit
        // either layer.
        objectSelectionLayerMask = 1 << objectSelectionLayer;
        targetObjectLayerMask = 1 << targetObjectLayer;
    }

    // Functions to receive messages from the PlayerInput Component
    public void OnMovement(InputAction.CallbackContext value)
    {
        playerMovement.MoveDirection = value.ReadValue<Vector2>();
        // keysDown is true between the started and canceled phases, that is, while movement input
        // is held.
        if (value.started)
        {
            keysDown = true;
        } else if (value.canceled)
        {
            keysDown = false;
        }
    }

    public void OnMouseMovement(InputAction.CallbackContext value)
    {
        // Mouse-driven direction is ignored while movement keys are held, so the keys take
        // priority.
        if (!keysDown)
        {
            playerMovement.MousePos = value.ReadValue<Vector2>();
            playerMovement.UpdateMouseDirection(middleMouseDown);
        }
        if(selectedTaskObject != null)
        {
            // This writes the stored MousePos, not the value read here, to the object TaskManager
            // holds as selected.
            TaskManager.Instance.SelectedTaskObject.MousePos = MousePos;
        }
    }

    public void OnMousePosition(InputAction.CallbackContext value)
    {
        MousePos = value.ReadValue<Vector2>();
    }

    public void OnMouseZoom(InputAction.CallbackContext value)
    {
        playerMovement.CurrentZoom = value.ReadValue<Vector2>().y;
    }

    public void OnMouseRotateToggle(InputAction.CallbackContext value)
    {
        // Only a reading of exactly 1 counts as held; any other value clears the flag.
        middleMouseDown = (value.ReadValue<float>() == 1f) ? true : false;
    }

    public void OnMouseRotate(InputAction.CallbackContext value)
    {
        playerMovement.MouseDelta = (middleMouseDown) ? value.ReadValue<Vector2>() : Vector2.zero;
        // hide cursor when rotating the camera
        Cursor.lockState = (middleMouseDown) ? CursorLockMode.Locked : CursorLockMode.None;
        TaskObject highlightedTaskObject = null;
        GameObject clickedObject = null;
        // The highlight cast runs only on the started phase, so holding the rotate input does not
        // repeat it.
        if (value.started)
        {
            Physics.SphereCast(mainCamera.ScreenPointToRay(MousePos), _sphereCastRadius, out RaycastHit hit, 1000f, objectSelectionLayerMask | targetObjectLayerMask);

            if (hit.transform != null)
            {
                // Checking if clicked object is selectable
                // If so, highlight the object
                clickedObject = hit.transform.gameObject;
                TaskController controller = hit.transform.gameObject.GetComponent<TaskController>();
                if (controller == null)
                {
                    controller = hit.transform.gameObject.GetComponentInParent<TaskController>();
                }
                if (controller != null)
                {
                    // Get TaskObject from Controller Script
                    highlightedTaskObject = controller.GetHighlightTaskObject();
                }

            }
            // This call happens even on a miss, with both arguments null, and with a null task
            // object when the hit has no TaskController.
            GameManager.Instance.SetHighlightedObject(highlightedTaskObject, clickedObject);
        }
    }

    public void OnKeyRotate(InputAction.CallbackContext value)
    {   
        middleMouseDown = (value.ReadValue<float>() == 1f) ? true : false;
    }

    public void OnSprint(InputAction.CallbackContext value)
    {
        playerMovement.Sprint = (value.ReadValue<float>() == 1f) ? true : false;
    }

    // Using raycast to select objects
    public void OnMouseSelect(InputAction.CallbackContext value)
    {
        if (value.started)
        {

            // Clicks on the task pop-up menu are consumed here so they do not also select objects
            // behind it.
            if(UIManager.Instance.RaycastTaskPopUpMenu(MousePos))
            {
                return;
            }
            Physics.SphereCast(mainCamera.ScreenPointToRay(MousePos), _sphereCastRadius, out RaycastHit hit, 1000f, objectSelectionLayerMask | targetObjectLayerMask);


            if (hit.transform != null)
            {
                if (hit.transform.gameObject.layer == objectSelectionLayer)
                {
                    TaskController controller = hit.transform.gameObject.GetComponent<TaskController>();
                    if(controller == null)
                    {
                        controller = hit.transform.gameObject.GetComponentInParent<TaskController>();
                    }
                    if (controller != null)
                    {
                        selectedTaskObject = controller.GetTaskObject();
                        // When clicked, pass object

                        GameManager.Instance.SelectTaskObject(selectedTaskObject, hit.transform.gameObject);
                    }
                    else
                    {
                        selectedTaskObject = null;
                    }
                    
                } else
                {
                    // The cast mask holds only layers 10 and 11, so any hit not on layer 10 is on
                    // layer 11. The TargetObject component may be missing, in which case it is
                    // passed on as null.
                    selectedTargetObject = hit.transform.gameObject.GetComponent<TargetObject>();
                    GameManager.Instance.SelectTargetObject(selectedTargetObject);
                }
            }
            else
            {
                DeselectObject();
            }
        }
        // Releasing the button ends the task of the object selected on press, but the selection
        // itself is kept.
        if (value.canceled)
        {
            if (selectedTaskObject != null)
            {
                selectedTaskObject.EndTask();
            }

        }

    }

    public void ContinueDialogue(InputAction.CallbackContext value)
    {
        if(value.started)
        {
            // Clicks on the side buttons do not advance the dialogue.
            if (UIManager.Instance.RaycastSideButtons(MousePos))
            {
                return;
            }
            DialogueManager.Instance.ContinueDialogue();
        }
    }

    public void OnMouseDeselect(InputAction.CallbackContext value)
    {
        if (value.started)
        {
            DeselectObject();
        }
    }
    #endregion

    // Switching the controllers to ensure input priority
    public void EnablePlayerControls()
    {
        playerMovement.enabled = true;
        playerInput.SwitchCurrentActionMap(actionMapPlayerControls);
    }

    public void EnableExplosionControls()
    {
        // PlayerMovement is disabled in the explosion and dialogue modes, so its per-frame updates
        // stop while those maps are active.
        playerMovement.enabled = false;
        playerInput.SwitchCurrentActionMap(actionMapExplosionControls);
    }
    
    public void EnableDialogueControls()
    {
        playerMovement.enabled = false;
        playerInput.SwitchCurrentActionMap(actionMapDialogueControls);
    }


    private void DeselectObject()
    {
        // Nothing happens unless TaskManager has a selection. Otherwise any drag is stopped first,
        // then the local selection is cleared and GameManager is told with nulls.
        if(TaskManager.Instance.SelectedTaskObject != null)
        {
            if(selectedTaskObject != null && selectedTaskObject._dragObject == true)
            {
                selectedTaskObject._dragObject = false;
                selectedTaskObject.StopDragging();
            }
            selectedTaskObject = null;
            GameManager.Instance.SelectTaskObject(selectedTaskObject, null);
        }
    }
}
