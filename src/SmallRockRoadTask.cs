/*
 * A clearing task over a fixed set of rocks. When the post-blast phase starts, each rock is shown
 * at random, and the shown ones become the task's objects. Each correct answer hides the selected
 * rock, and the task is complete only once no rock in the list is still active. Score is given
 * once, on completion, and only if no incorrect answer came first.
 */
using System.Collections.Generic;
using UnityEngine;

public class SmallRockRoadTask : TaskObject
{
    [SerializeField]
    private List<GameObject> rockList = new List<GameObject>();

    [SerializeField]
    int _selectedInt = 0;

    void OnEnable()
    {
        TaskManager.PostBlastPhaseStarted += ActivateObjects;
    }

    void OnDisable()
    {
        TaskManager.PostBlastPhaseStarted -= ActivateObjects;
    }

    void FixedUpdate()
    {
    }

    void ActivateObjects()
    {
        foreach (var rockObject in rockList)
        {
            // Range(0, 3) returns 0, 1 or 2, so each rock is shown with a two-in-three chance.
            bool randomBool = Random.Range(0, 3) > 0;
            rockObject.SetActive(randomBool);
            if (rockObject.activeSelf)
            {
                taskObjectList.Add(rockObject);
            }
        }

        // Makes sure there is at least one rock: if every draw came out hidden, one random rock is
        // forced on.
        if (taskObjectList.Count < 1)
        {
            int index = Random.Range(0, rockList.Count);
            rockList[index].SetActive(true);
            taskObjectList.Add(rockList[index]);
        }
    }
    bool CheckIfCompleted()
    {
        foreach (var rockObject in rockList)
        {
            // Uses activeInHierarchy, so a rock under an inactive parent also counts as cleared.
            if (rockObject.activeInHierarchy)
            {
                return false;
            }
        }
        return true;
    }

    int GetIndexOfSelectedRockItem(GameObject obj)
    {
        // Returns 0 for an object not in the list, so an unknown selection is reported as the
        // first rock.
        int index = 0;
        if (rockList.Contains(obj))
        {
            index = rockList.IndexOf(obj);
        }
        return index;
    }

    public override void HideObjects()
    {
        for (int i = 0; i < rockList.Count; i++)
        {
            rockList[i].SetActive(false);
        }
    }

    public override void ExecuteCorrect()
    {
        TaskMode = TaskMode.None;
        TaskManager.Instance.TaskMode = TaskMode.None;
        _selectedInt = GetIndexOfSelectedRockItem(TaskManager.Instance.SelectedObject);
        // The rock is hidden before the completion check, so picking the last remaining rock makes
        // the check pass.
        TaskManager.Instance.SelectedObject.SetActive(false);
        CompletedCorrectly = CheckIfCompleted();
        if (CompletedCorrectly)
        {
            HasBeenAnsweredCorrectly = true;
            if (canChangeScore == true)
            {
                canChangeScore = false;
                ScoreManager.Instance.AddScore(10);
            }
            TaskHistoryManager.Instance.AddNewTask(this, 1, true, rockList[_selectedInt]);
            DialogueManager.Instance.StartSmallDialogue(CorrectDialogue, true);
        }
        // The dust effect plays on every correct pick, complete or not, offset by one unit on each
        // axis from the rock.
        ParticlePool.Instance.CreateParticle(rockList[_selectedInt].transform.position + Vector3.one, ParticlePool.ParticleType.Dust);
    }

    public override void ExecuteIncorrect1()
    {
        TaskMode = TaskMode.None;
        TaskManager.Instance.TaskMode = TaskMode.None;
        // Clearing the flag here means a later completion adds no score.
        canChangeScore = false;
        _selectedInt = GetIndexOfSelectedRockItem(TaskManager.Instance.SelectedObject);
        TaskHistoryManager.Instance.AddNewTask(this, 2, false, rockList[_selectedInt]);
        DialogueManager.Instance.StartDialogueSingle(InCorrectDialogues[0]);
    }

}
