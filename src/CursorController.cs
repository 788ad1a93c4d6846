/*
 * Swaps the mouse cursor to match the current task mode. While enabled, it listens to
 * TaskManager.ChangeTaskAction, picks a texture for each mode and applies it through SetCursor.
 * Drag code calls ChangeDragDropCursor separately to switch between the idle and pressed drag
 * images while in Move mode.
 */
using UnityEngine;

public class CursorController : MonoBehaviour
{
    [SerializeField] private Texture2D buildTaskCursorImage;
    [SerializeField] private Texture2D digTaskCursorImage;
    [SerializeField] private Texture2D repairTaskCursorImage;
    [SerializeField] private Texture2D scalingTaskCursorImage;
    [SerializeField] private Texture2D dragAndDropCursorIdleImage;
    [SerializeField] private Texture2D dragAndDropCursorClickImage;

    /// <summary>
    /// Texture last chosen; SetCursor reads it, so ChangeCursor must assign it first.
    /// </summary>
    private Texture2D cursorTexture;

    private CursorMode cursorMode = CursorMode.Auto;
    private Vector2 hotSpot = Vector2.zero;

    private void Start()
    {
    }

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps a disabled controller from reacting to
    /// mode changes.
    /// </summary>
    private void OnEnable()
    {
        TaskManager.ChangeTaskAction += ChangeCursor;
    }

    private void OnDisable()
    {
        TaskManager.ChangeTaskAction -= ChangeCursor;
    }

    // Change the cursor image based on the selected taks
    private void ChangeCursor(TaskMode taskMode)
    {
        switch (taskMode)
        {
            case TaskMode.Move:
                cursorTexture = dragAndDropCursorIdleImage;
                break;
            case TaskMode.Build:
                cursorTexture = buildTaskCursorImage;
                break;
            case TaskMode.Dig:
                cursorTexture = digTaskCursorImage;
                break;
            case TaskMode.Repair:
                cursorTexture = repairTaskCursorImage;
                break;
            case TaskMode.Scaling:
                cursorTexture = scalingTaskCursorImage;
                break;
            // None, Click, Create and ReplaceParent land here, and a null texture restores the
            // system cursor.
            default:
                cursorTexture = null;
                break;
        }

        SetCursor();
    }

    private void SetCursor()
    {
        // Custom textures use a fixed hotspot offset, while the default cursor uses the top-left
        // corner.
        if (cursorTexture != null)
        {
            hotSpot = new Vector2(70, 50);
        }
        else
        {
            hotSpot = Vector2.zero;
        }

        Cursor.SetCursor(cursorTexture, hotSpot, cursorMode);
    }

    // Special instance of cursor change when moving task
    public void ChangeDragDropCursor(bool startDrag)
    {
        // Ignored outside Move mode, so drag events cannot overwrite another task's cursor.
        if (TaskManager.Instance.TaskMode == TaskMode.Move)
        {
            if (startDrag)
            {
                cursorTexture = dragAndDropCursorClickImage;
            }
            else
            {
                cursorTexture = dragAndDropCursorIdleImage;
            }

            // Here the hotspot is the texture centre, so a 64 by 64 image gives (32, 32).
            hotSpot = new Vector2(cursorTexture.width / 2, cursorTexture.height / 2);
            Cursor.SetCursor(cursorTexture, hotSpot, cursorMode);
        }
    }
}
