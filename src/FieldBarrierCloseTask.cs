/*
 * A task that animates its objects closed on a correct answer and open on an incorrect one. The
 * correct path awards score once, marks the task complete, enables the linked FieldBarriersTask
 * and disables this component, handing control on.
 */
using UnityEngine;

public class FieldBarrierCloseTask : TaskObject
{
    private bool _isClosed = false;

    [SerializeField]
    private FieldBarriersTask fieldBarriersTask;

    private void DoAnimation()
    {
        for (int i = 0; i < taskObjectList.Count; i++)
        {
            // Objects without an Animator are skipped; every Animator gets the same isClosed
            // value.
            Animator animator = taskObjectList[i].GetComponent<Animator>();
            if (animator != null)
            {
                animator.SetBool("isClosed", _isClosed);
            }
        }
    }

    public override void ExecuteCorrect()
    {
        _isClosed = true;
        DoAnimation();
        TaskHistoryManager.Instance.AddNewTask(this, 1, true, gameObject); //Inform TaskHistoryManager of answer initiated by pressing check answer button
        if (canChangeScore)
        {
            ScoreManager.Instance.AddScore(10);
            canChangeScore = false;
        }
        CompletedCorrectly = true;
        HasBeenAnsweredCorrectly = true;

        // The order matters: the follow-up task is switched on before this one switches itself
        // off.
        fieldBarriersTask.enabled = true;
        this.enabled = false;
    }

    public override void ExecuteIncorrect1()
    {
        _isClosed = false;
        DoAnimation();
        TaskHistoryManager.Instance.AddNewTask(this, 2, false, gameObject); //Inform TaskHistoryManager of answer initiated by pressing check answer button
    }
}
