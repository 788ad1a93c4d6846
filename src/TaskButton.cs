/*
 * A toolbar button for one task mode. It shows its highlight while TaskManager's current mode
 * matches its own. On hover it raises a static event carrying its localized name and position for
 * a hover panel.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.Audio;

public class TaskButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] private TaskMode task;
    [SerializeField] private GameObject highlight;

    private string taskName;

    public static UnityAction<string, Vector3> ShowHoverPanelAction;
    public static UnityAction HideHoverPanelAction;

    public void Start()
    {
        // The name is resolved once here through LocalizationManager, which must already exist.
        SetTaskName();
    }

    public void OnEnable()
    {
        TaskManager.ChangeTaskAction += ShowHighlight;
    }

    public void OnDisable()
    {
        TaskManager.ChangeTaskAction -= ShowHighlight;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Local position lets the hover panel place itself next to this button.
        Vector3 position = transform.localPosition;
        ShowHoverPanelAction?.Invoke(taskName, position);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        HideHoverPanelAction?.Invoke();
    }

    public void ShowHighlight(TaskMode taskMode)
    {
        // Every subscribed button hears each change and turns its highlight off unless the mode is
        // its own.
        if (task == taskMode)
        {
            highlight.SetActive(true);
        }
        else
        {
            highlight.SetActive(false);
        }
    }

    private void SetTaskName()
    {
        // Modes without a case, such as Move or None, leave taskName null.
        switch (task)
        {
            case TaskMode.Build:
                taskName = LocalizationManager.Instance.GetLocalization("_build");
                break;
            case TaskMode.Dig:
                taskName = LocalizationManager.Instance.GetLocalization("_dig");
                break;
            case TaskMode.Repair:
                taskName = LocalizationManager.Instance.GetLocalization("_repair");
                break;
            case TaskMode.Scaling:
                taskName = LocalizationManager.Instance.GetLocalization("_scaling");
                break;
        }
    }
}
