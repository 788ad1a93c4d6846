/*
 * Shows and hides a name tooltip panel in response to TaskButton's static hover actions,
 * subscribing only while this component is enabled. ShowPanel sets the text and local position
 * before activating the panel, while the highlight methods only toggle visibility.
 */
using UnityEngine;
using UnityEngine.UI;

public class HoverPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject panel = null;

   
    [SerializeField]
    private Text nameText = null;
    

    private void OnEnable()
    {
        TaskButton.ShowHoverPanelAction += ShowPanel;
        TaskButton.HideHoverPanelAction += HidePanel;
    }

    private void OnDisable()
    {
        TaskButton.ShowHoverPanelAction -= ShowPanel;
        TaskButton.HideHoverPanelAction -= HidePanel;
    }
    public void ShowPanel(string name, Vector3 position)
    {
        nameText.text = name;
        panel.transform.localPosition = position;
        panel.SetActive(true);
    }

    public void HidePanel()
    {
        // Because the text is cleared, reactivating through ShowHighlight right after this shows
        // an empty label.
        nameText.text = "";
        panel.SetActive(false);
    }

    public void ShowHighlight()
    {
        panel.SetActive(true);
    }

    public void HideHighlight()
    {
        panel.SetActive(false);
    }

}
