/*
 * Keeps one scene-wide instance that other scripts call to show or hide UI parts and to test
 * whether the mouse is over the popup menu or side buttons. Popup changes are gated on TaskManager
 * having a selected task object, and completing the pre-blast tasks hides the popup through a
 * subscription held while enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    [SerializeField] private EventSystem eventSystem;
    [SerializeField] private TaskPopupMenu taskPopupMenu;
    [SerializeField] private GameObject scoreScreenObj;
    [SerializeField] private SideButtons sideButtons;
    [SerializeField] private CursorController cursorController;
    [SerializeField] private ExplodeButton explodeButton;
    [SerializeField] private GameObject smallDialoguePanel;
    private static UIManager instance = null;

    public static UIManager Instance
    {
        get
        {
            return instance;
        }
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != null)
        {
            // A duplicate destroys its GameObject, leaving the first instance in place.
            Destroy(gameObject);
        }
    }

    private void OnEnable()
    {
        TaskManager.PreBlastTasksCompleted += PreBlastCompleted;
    }

    private void OnDisable()
    {
        TaskManager.PreBlastTasksCompleted -= PreBlastCompleted;
    }

    private void PreBlastCompleted()
    {
        UpdateTaskPopupMenuState(false);
    }

    /// <summary>
    /// Return true if mouse position has TaskPopupMenuButton recttransform raycasted, otherwise false
    /// </summary>
    /// <param name="mousePos"></param>
    /// <returns></returns>
    public bool RaycastTaskPopUpMenu(Vector2 mousePos)
    {
        // The pointer event carries only the mouse position; the popup's own GraphicRaycaster
        // tests it against that canvas's graphics alone.
        PointerEventData pointerEventData = new PointerEventData(eventSystem);
        pointerEventData.position = mousePos;

        List<RaycastResult> raycastResults = new List<RaycastResult>();

        GraphicRaycaster graphicRaycaster = taskPopupMenu.GraphicRaycaster;
        graphicRaycaster.Raycast(pointerEventData, raycastResults);

        // Any hit counts, so true means the mouse is over some raycast-target graphic of the
        // popup.
        return raycastResults.Count > 0;
    }

    public bool RaycastSideButtons(Vector2 mousePos)
    {
        PointerEventData pointerEventData = new PointerEventData(eventSystem);
        pointerEventData.position = mousePos;

        List<RaycastResult> raycastResults = new List<RaycastResult>();

        // Same test against the side buttons' canvas; its GraphicRaycaster is looked up on each
        // call.
        GraphicRaycaster graphicRaycaster = sideButtons.GetComponent<GraphicRaycaster>();
        graphicRaycaster.Raycast(pointerEventData, raycastResults);

        return raycastResults.Count > 0;
    }

    public void PostBlastCompleted()
    {
        UpdateTaskPopupMenuState(false);
        UpdateScoreScreenState(true);
    }

    public void UpdateTaskPopupMenuState(bool state)
    {
        // Without a selected task object the call does nothing, so callers must hide the popup
        // before clearing the selection and show it after setting one.
        if (TaskManager.Instance.SelectedTaskObject != null)
        {
            taskPopupMenu.UpdateTaskPopupMenuState(state);
        }
    }

    public void UpdateScoreScreenState(bool state)
    {
        scoreScreenObj.SetActive(state);
    }

    public void UpdateSideButtonsState(bool state)
    {
        sideButtons.ChangeTVAnimationState(state);

    }

    public void UpdateCursorDragAndDrobState(bool state)
    {
        cursorController.ChangeDragDropCursor(state);
    }

    public void ShowExplodeButton()
    {
        explodeButton.ShowExplodeButton();
        // Hide task popup menu
        UpdateTaskPopupMenuState(false);
        // Hide small dialogue panel
        smallDialoguePanel.SetActive(false);
    }
}
