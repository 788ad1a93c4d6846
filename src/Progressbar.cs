/*
 * Draws a task progress bar whose left half holds handles for pre-blast tasks and whose right half
 * holds handles for post-blast tasks. When TaskManager reports that its task objects are ready,
 * CreateHandles spaces handles along the panel. Each TaskHistoryManager update binds the answered
 * task object to a handle, colours the handle and recomputes the fill target. Update then animates
 * the fill image toward that target.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Progressbar : MonoBehaviour
{
    [SerializeField] private GameObject handleObject;
    [SerializeField] private GameObject parentObject;
    [SerializeField] private RectTransform panelRectTransform;
    [SerializeField] private Image fillImage;

    /// <summary>
    /// Set by UpdateProgress and cleared by Update once the fill has reached newFillAmount.
    /// </summary>
    private bool fillAmounUpdated = false;
    private float newFillAmount = 0;

    /// <summary>
    /// Holds pre-blast handles first and then post-blast ones, in creation order; both binding and
    /// fill walk this order.
    /// </summary>
    private List<ProgressbarHandle> handleList = new List<ProgressbarHandle>();

    private int preBlastCount = 0;
    private int postBlastCount = 0;

    private void Update()
    {
        // Smooth progress filling
        if (fillAmounUpdated)
        {
            if (fillImage.fillAmount < newFillAmount)
            {
                // Rises at 0.2 of the full bar per second, so filling from empty to full takes
                // five seconds.
                fillImage.fillAmount = Mathf.MoveTowards(fillImage.fillAmount, newFillAmount, 0.2f * Time.deltaTime);
            }
            else
            {
                // A target at or below the current fill ends the animation without shrinking the
                // bar.
                fillAmounUpdated = false;
            }
        }
    }

    private void OnEnable()
    {
        TaskHistoryManager.UpdateTaskDataAction += UpdateTaskObjects;
        TaskManager.GetTaskObjectFinishedAction += CreateHandles;
    }

    private void OnDisable()
    {
        TaskHistoryManager.UpdateTaskDataAction -= UpdateTaskObjects;
        TaskManager.GetTaskObjectFinishedAction -= CreateHandles;
    }

    private void CreateTaskPreBlast()
    {
        preBlastCount = TaskManager.Instance.GetPreBlastTaskCount();
        // Halving the width splits it between the two phases: an 800-wide panel with 4 pre-blast
        // tasks gives spacing 100 and handles at 100, 200, 300 and 400.
        float spacing = panelRectTransform.rect.width / (2 * preBlastCount);

        for (int i = 0; i < preBlastCount; i++)
        {
            GameObject handleInstance = Instantiate(handleObject, Vector3.zero, handleObject.transform.rotation, parentObject.transform);
            handleInstance.SetActive(true);

            RectTransform handleInstanceTransform = handleInstance.GetComponent<RectTransform>();
            float position = (i + 1) * spacing;
            handleInstanceTransform.anchoredPosition = new Vector3(position, 0, 0);

            ProgressbarHandle handle = handleInstance.GetComponent<ProgressbarHandle>();
            handleList.Add(handle);
        }
    }

    private void CreateTaskPostBlast()
    {
        postBlastCount = TaskManager.Instance.GetPostBlastTaskCount();
        float spacing = panelRectTransform.rect.width / (2 * postBlastCount);

        for (int i = 0; i < postBlastCount; i++)
        {
            GameObject handleInstance = Instantiate(handleObject, Vector3.zero, handleObject.transform.rotation, parentObject.transform);
            handleInstance.SetActive(true);

            RectTransform handleInstanceTransform = handleInstance.GetComponent<RectTransform>();
            // Offset by half the width, so an 800-wide panel with 2 post-blast tasks puts handles
            // at 600 and 800.
            float position = (i + 1) * spacing + panelRectTransform.rect.width / 2;
            handleInstanceTransform.anchoredPosition = new Vector3(position, 0, 0);

            ProgressbarHandle handle = handleInstance.GetComponent<ProgressbarHandle>();
            handleList.Add(handle);
        }
    }

    /// <summary>
    /// Each call appends a fresh set of handles to handleList.
    /// </summary>
    private void CreateHandles()
    {
        CreateTaskPreBlast();
        CreateTaskPostBlast();
    }

    private void UpdateTaskObjects(TaskData taskData)
    {
        // Reuse the handle already bound to this task object, if there is one.
        ProgressbarHandle progressbarHandle = handleList.Find(x => x.TaskObject != null && x.TaskObject == taskData.TaskObject);

        if (progressbarHandle == null)
        {
            // Otherwise bind the first unbound handle, so task objects take handles in the order
            // their first answers arrive.
            for (int i = 0; i < handleList.Count; i++)
            {
                if (handleList[i].TaskObject == null)
                {
                    handleList[i].TaskObject = taskData.TaskObject;
                    if (taskData.CorrectAnswer)
                    {
                        handleList[i].ChangeHandleColor(true);
                        // A correct answer marks the handle ready only for a single-task object,
                        // or for a multi-task object once it is completed correctly.
                        if (!handleList[i].TaskObject.MultipleTasks || (handleList[i].TaskObject.MultipleTasks && handleList[i].TaskObject.CompletedCorrectly))
                        {
                            handleList[i].TaskIsReady = true;
                        }
                    }
                    else
                    {
                        // A wrong answer cannot recolour a handle that is already ready.
                        if (!handleList[i].TaskIsReady)
                        {
                            handleList[i].ChangeHandleColor(false);
                        }
                    }

                    break;
                }
            }
        }
        else
        {
            if (taskData.CorrectAnswer)
            {
                progressbarHandle.ChangeHandleColor(true);
                if (!progressbarHandle.TaskObject.MultipleTasks || (progressbarHandle.TaskObject.MultipleTasks && progressbarHandle.TaskObject.CompletedCorrectly))
                {
                    progressbarHandle.TaskIsReady = true;
                }
            }
            else
            {
                if (!progressbarHandle.TaskIsReady)
                {
                    progressbarHandle.ChangeHandleColor(false);
                }
            }
        }

        UpdateProgress();
    }

    private void UpdateProgress()
    {
        float fillAmount = 0;

        // Counts only the unbroken run of ready handles from the start of the list; the first
        // handle that is not ready stops the sum.
        for (int i = 0; i < handleList.Count; i++)
        {
            if (handleList[i].TaskIsReady && handleList[i].TaskObject != null)
            {
                if (handleList[i].TaskObject._taskPhase == TaskPhase.PreBlast)
                {
                    // Each phase fills half the bar, so with 4 pre-blast tasks each ready handle
                    // adds 0.125.
                    fillAmount += (1.0f / preBlastCount) * 0.5f;
                }
                else
                {
                    fillAmount += (1.0f / postBlastCount) * 0.5f;
                }
            }
            else
            {
                break;
            }
        }

        newFillAmount = fillAmount;
        fillAmounUpdated = true;
    }
}
