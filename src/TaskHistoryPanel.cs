/*
 * Fills one history row: it sets the label text and shows exactly one of the OK and not-OK images,
 * according to the flag.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskHistoryPanel : MonoBehaviour
{

    [SerializeField]
    private Text letterText;

    [SerializeField]
    private GameObject okImageGO;

    [SerializeField]
    private GameObject notOkImageGO;

    public void SetPanel(string text, bool ok)
    {
        letterText.text = text;
        okImageGO.SetActive(ok);
        notOkImageGO.SetActive(!ok);
    }
}
