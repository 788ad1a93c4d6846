/*
 * One answer row in the task progress panel. SetPanel shows it with text and letter, and
 * SetCheckMark shows a correct or wrong mark over a background. ResetPanel hides the row and
 * clears all of that.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskProgressPanelTask : MonoBehaviour
{
    [SerializeField] private Text letterText;
    [SerializeField] private Text taskText;

    [SerializeField] private Image backgroundImage;
    [SerializeField] private Image okImage;
    [SerializeField] private Image notOkImage;

    public Text TaskText
    {
        get
        {
            return taskText;
        }

        set
        {
            taskText = value;
        }
    }

    public Image OkImage
    {
        get
        {
            return okImage;
        }

        set
        {
            okImage = value;
        }
    }

    public Image NotOkImage
    {
        get
        {
            return notOkImage;
        }

        set
        {
            notOkImage = value;
        }
    }

    public void SetPanel(string text)
    {
        gameObject.SetActive(true);
        taskText.text = text;
        letterText.gameObject.SetActive(true);
    }

    public void SetLetterText(string text)
    {
        letterText.text = text;
    }

    /// <summary>
    /// Exactly one of the two marks is enabled, and the background is shown either way.
    /// </summary>
    public void SetCheckMark(bool answer)
    {
        if (answer)
        {
            okImage.enabled = true;
            notOkImage.enabled = false;
        }
        else
        {
            okImage.enabled = false;
            notOkImage.enabled = true;
        }

        backgroundImage.enabled = true;
    }

    /// <summary>
    /// TaskText reads the same field as taskText, so this clears the label that SetPanel wrote.
    /// </summary>
    public void ResetPanel()
    {
        gameObject.SetActive(false);
        TaskText.text = "";
        backgroundImage.enabled = false;
        okImage.enabled = false;
        notOkImage.enabled = false;
    }
}
