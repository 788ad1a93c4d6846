/*
 * Shows a details panel for the task of a hovered progress bar handle. ShowPanel fills the answer
 * rows with letters A to C in fixed or randomized order. It then rebuilds the history entries from
 * TaskHistoryManager and ticks the rows chosen before. HidePanel runs on handle exit or when the
 * pointer leaves the panel; it hides the panel and resets every row.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TaskProgressPanel : MonoBehaviour, IPointerExitHandler
{
    [SerializeField] private GameObject taskProgressPanel;

    [SerializeField] private Text taskNameText;
    /// <summary>
    /// Answer rows in display order: index 0 shows as A, 1 as B and 2 as C.
    /// </summary>
    [SerializeField] private List<TaskProgressPanelTask> taskList;

    // History panels
    [SerializeField] private GameObject historyPanelTemplate;
    [SerializeField] private GameObject historyPanelTemplateParent;

    /// <summary>
    /// Pool of history entries reused between openings; it only grows.
    /// </summary>
    private List<GameObject> historyPanels = new List<GameObject>();

    private TaskObject selectedObject;
    private List<TaskProgressPanelTask> newPanelOrder = new List<TaskProgressPanelTask>();

    private void OnEnable()
    {
        ProgressbarHandle.ShowTaskProgressEvent += ShowPanel;
        ProgressbarHandle.HideTaskProgressEvent += HidePanel;
    }

    private void OnDisable()
    {
        ProgressbarHandle.ShowTaskProgressEvent -= ShowPanel;
        ProgressbarHandle.HideTaskProgressEvent -= HidePanel;
    }

    private void ShowPanel(TaskObject taskObject, Vector3 position)
    {
        selectedObject = taskObject;

        // Only x follows the handle, so the panel keeps its own height.
        taskProgressPanel.transform.localPosition = new Vector3(position.x, taskProgressPanel.transform.localPosition.y, taskProgressPanel.transform.localPosition.z);
        taskProgressPanel.SetActive(true);

        taskNameText.text = taskObject.TaskName;

        if (!taskObject._RandomizeButtonOrder)
        {
            // In fixed order the correct answer is row A and is shown as stored, while incorrect
            // answers are localization keys resolved here.
            taskList[0].SetPanel(taskObject.CorrectTask);
            taskList[0].SetLetterText("A");

            for (int i = 0; i < taskObject._incorrectAnswerCount; i++)
            {
                taskList[i + 1].SetPanel(LocalizationManager.Instance.GetLocalization(taskObject.IncorrectTask[i]));

                // The first incorrect answer gets B and any later one gets C.
                if (i == 0)
                {
                    taskList[i + 1].SetLetterText("B");
                }
                else
                {
                    taskList[i + 1].SetLetterText("C");
                }
            }
        }
        else
        {
            newPanelOrder.Clear();

            // buttonOrder maps rows to answers, where 0 is the correct one and k is
            // IncorrectTask[k - 1]. So [2, 0, 1] shows the second incorrect answer, then the
            // correct one, then the first incorrect one.
            for (int i = 0; i < taskObject.buttonOrder.Count; i++)
            {
                string text;

                if (taskObject.buttonOrder[i] == 0)
                {
                    text = taskObject.CorrectTask;
                }
                else
                {
                    text = LocalizationManager.Instance.GetLocalization(taskObject.IncorrectTask[taskObject.buttonOrder[i] - 1]);
                }

                taskList[i].SetPanel(text);
                newPanelOrder.Add(taskList[i]);
            }

            // Letters follow row position, not answer identity, so the correct answer's letter
            // depends on the order.
            for (int i = 0; i < newPanelOrder.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        newPanelOrder[i].SetLetterText("A");
                        break;
                    case 1:
                        newPanelOrder[i].SetLetterText("B");
                        break;
                    case 2:
                        newPanelOrder[i].SetLetterText("C");
                        break;
                }
            }
        }

        List<TaskData> taskDataList = TaskHistoryManager.Instance.GetHistoryData(taskObject);

        UpdateHistoryPanel(taskDataList);
    }


    private void HidePanel()
    {
        // Reset hides every row and clears its text and marks, so rows the next ShowPanel does not
        // fill stay hidden.
        taskProgressPanel.SetActive(false);

        for (int i = 0; i < taskList.Count; i++)
        {
            taskList[i].ResetPanel();
        }
    }

    // hiding panel based on pointer enter object (UI)
    public void OnPointerExit(PointerEventData eventData)
    {
        HidePanel();
    }

    // History panel details

    private void UpdateHistoryPanel(List<TaskData> taskDataList)
    {
        // Hide all pooled entries first, so a shorter history leaves none of the old ones visible.
        HideHistoryPanels();

        if (historyPanelTemplate != null && historyPanelTemplateParent != null && taskDataList.Count > 0)
        {
            for (int i = 0; i < taskDataList.Count; i++)
            {
                GameObject newPanel;

                // If the panel exists, re-activate it
                if (i < historyPanels.Count)
                {
                    newPanel = historyPanels[i];
                    newPanel.SetActive(true);
                }
                // Create a new
                else
                {
                    newPanel = Instantiate(historyPanelTemplate);
                    newPanel.transform.SetParent(historyPanelTemplateParent.transform, false);
                    // Each new entry goes first among the parent's children, so it appears above
                    // the entries created before it.
                    newPanel.transform.SetAsFirstSibling();
                    newPanel.SetActive(true);
                    historyPanels.Add(newPanel);
                }

                TaskHistoryPanel panel = newPanel.GetComponent<TaskHistoryPanel>();
                bool answer = false;
                int selectedTask = 0;

                if (selectedObject._RandomizeButtonOrder)
                {
                    answer = taskDataList[i].CorrectAnswer;
                    // Converts the stored answer number back to a row. With buttonOrder [2, 0, 1],
                    // TaskNumber 1 is answer 0, found at index 1, giving row 2 and letter B. A
                    // number missing from the order gives 0 and no letter.
                    selectedTask = selectedObject.buttonOrder.IndexOf(taskDataList[i].TaskNumber - 1) + 1;
                }
                else
                {
                    answer = taskDataList[i].CorrectAnswer;
                    // In fixed order the stored number is already the 1-based row.
                    selectedTask = taskDataList[i].TaskNumber;
                }

                // Set the task letter and panel
                string letter = "";

                // Each entry also ticks its row, so a row picked several times shows the mark of
                // the last matching entry.
                switch (selectedTask)
                {
                    case 1:
                        letter = "A";
                        taskList[0].SetCheckMark(answer);
                        break;
                    case 2:
                        letter = "B";
                        taskList[1].SetCheckMark(answer);
                        break;
                    case 3:
                        letter = "C";
                        taskList[2].SetCheckMark(answer);
                        break;
                    default:
                        letter = "";
                        break;
                }

                panel.SetPanel(letter, answer);
            }
        }
    }

    private void HideHistoryPanels()
    {
        for (int i = 0; i < historyPanels.Count; i++)
        {
            historyPanels[i].SetActive(false);
        }
    }

}
