using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Task in which the barriers start open and the player must close them. ExecuteCorrect closes them
/// and grants 10 points once, and ExecuteIncorrect1 reopens them. Each physics step tests
/// completion: the task succeeds only while the barriers are closed and no car's position lies
/// inside _noCarZone. Success then logs history, starts the correct dialogue and latches _isDone.
/// </summary>
public class BarrierTask : TaskObject
{
    [SerializeField] private List<GameObject> _vehicles;
    [SerializeField] private Collider _noCarZone;

    private bool _isClosed = false;
    public bool IsClosed { get => _isClosed; }

    private bool _isDone = false;

    public int _closedInt = 0;

    public List<GameObject> Vehicles { get => GameManager.Instance.CarCreator.CarList; }

    private void FixedUpdate()
    {
        if(!_isDone)
        {
            // Closed with a car in the zone gives !(true || false), which is false; open barriers
            // give false in every case. Closing therefore may not complete the task until the zone
            // is clear.
            CompletedCorrectly = !(CheckIfCarsBetweenBarriers() || _isClosed == false);
            if (CompletedCorrectly)
            {
                HasBeenAnsweredCorrectly = true;
                TaskHistoryManager.Instance.AddNewTask(this, 1, true, gameObject);
                DialogueManager.Instance.StartSmallDialogue(CorrectDialogue, true);
                _isDone = true;
            }
        }
    }

    public override void CreateObjects()
    {
        OpenBarriers();
    }


    private bool CheckIfCarsBetweenBarriers()
    {
        for (int i = 0; i < Vehicles.Count; i++)
        {
            Vector3 vehiclePos = Vehicles[i].transform.position;
            // Only each car's pivot point is tested against the collider's axis-aligned bounds.
            if (_noCarZone.bounds.Contains(vehiclePos))
            {
                return true;
            }
        }
        return false;
    }

    private void OpenBarriers()
    {
        for(int i = 0; i < taskObjectList.Count; i++)
        {
            Animator anim = taskObjectList[i].GetComponent<Animator>();
            if(anim != null)
            {
                anim.SetBool("isClose", false);
            }
        }
    }

    private void CloseBarriers()
    {
        for(int i = 0; i < taskObjectList.Count; i++)
        {
            Animator anim = taskObjectList[i].GetComponent<Animator>();
            if (anim != null)
            {
                anim.SetBool("isClose", true);
            }
        }
    }

    public override void ExecuteCorrect()
    {
        if (_isDone)
        {
            return;
        }
        _isClosed = true;
        CloseBarriers();

        // Points are granted when the barriers close, before the zone check passes.
        if (canChangeScore)
        {
            ScoreManager.Instance.AddScore(10);
            canChangeScore = false;
        }
    }

    public override void ExecuteIncorrect1()
    {
        if (_isDone)
        {
            return;
        }

        // Reopening logs a history entry with 2 and false; the completion check then fails because
        // _isClosed is false.
        TaskHistoryManager.Instance.AddNewTask(this, 2, false, gameObject);
        _isClosed = false;
        OpenBarriers();
    }

    public void AddVehicle(GameObject vehicle)
    {
        Vehicles.Add(vehicle);
    }
}
