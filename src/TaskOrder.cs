/*
 * An entry set in the inspector that links a task to an ordering group, marks whether it must be
 * done in turn, and names the dialogue shown when it is tried out of turn.
 */
using UnityEngine;

public class TaskOrder : MonoBehaviour
{
    [SerializeField]
    TaskObject taskObject;
    [SerializeField]
    TaskOrderState taskOrderType;

    [SerializeField]
    bool mandatoryOrder = false;
    [SerializeField] Dialogue wrongAnswerDialogue;

    public TaskObject TaskObject { get => taskObject; set => taskObject = value; }
    public TaskOrderState TaskOrderType { get => taskOrderType; set => taskOrderType = value; }
    public bool MandatoryOrder { get => mandatoryOrder; set => mandatoryOrder = value; }
    public Dialogue WrongAnswerDialogue { get => wrongAnswerDialogue; set => wrongAnswerDialogue = value; }
}
