/*
 * Task whose beam eases between closed (0°) and open (90° about Z) each step; the correct answer
 * closes it, the first incorrect one opens it.
 */
using UnityEngine;

public class TaskOpenClose : TaskObject
{
    [SerializeField] private GameObject beamObject;
    bool _isClosed = true;

    public override void ChildUpdate()
    {
        Vector3 rot;
        if (_isClosed)
        {
            rot = new Vector3(0, 0, 0);
        }
        else
        {
            rot = new Vector3(0, 0, 90);
        }

        // Moves 5% of the remaining angle per step, so it nears the target without landing
        // exactly.
        Quaternion rotation = Quaternion.Lerp(beamObject.transform.rotation, Quaternion.Euler(rot), 0.05f);

        beamObject.transform.rotation = rotation;
    }

    public override void ExecuteCorrect()
    {
        _isClosed = true;
    }
    public override void ExecuteIncorrect1()
    {
        _isClosed = false;
    }
}
