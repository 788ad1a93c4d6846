/*
 * Sets the letter label and the task text label of a task choice button.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskPopupButton : MonoBehaviour
{
    [SerializeField] private Button button;
    [SerializeField] private Text letterText;
    [SerializeField] private Text taskText;

    public void SetButtonText(string text)
    {
        taskText.text = text;
    }

    public void SetLetterText(string text)
    {
        letterText.text = text;
    }
}
