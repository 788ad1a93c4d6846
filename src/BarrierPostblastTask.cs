using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Task in which the barriers stay closed at first and opening them is the scored answer.
/// CreateObjects closes them. Until CompletedCorrectly is set, each physics step runs CarAnger.
/// After 60 closed seconds it deducts points and makes stopped cars honk. ExecuteIncorrect1 opens
/// the barriers, grants 10 points once and marks the task complete. FixedUpdate then latches
/// _isDone, after which both Execute methods return at once.
/// </summary>
public class BarrierPostblastTask : TaskObject
{
    Vector3[] closedAngles;
    Vector3[] openAngles;

    List<GameObject> barrierList = new List<GameObject>();
    [SerializeField] private List<GameObject> _vehicles;
    [SerializeField] private Collider _noCarZone;



    public List<GameObject> BarrierList { set => barrierList = value; }
    public Vector3[] ClosedAngles { set => closedAngles = value; }
    public Vector3[] OpenAngles { set => openAngles = value; }

    /// <summary>
    /// Counter changed only by OpenBarrier and CloseBarrier, and only when an animator's flag
    /// actually flips.
    /// </summary>
    public int _closedInt = 2;

    private bool _isClosed = true;
    public bool IsClosed { get => _isClosed; }

    private float _timer = 60;
    private float _honkTimer = 0;
    private int _negativePoints = 0;
    private bool _canRemovePoint = true;

    private bool _isDone = false;

    /// <summary>
    /// Reads the car list shared through the game manager's car creator, not the serialized
    /// _vehicles field; AddVehicle appends to that shared list.
    /// </summary>
    public List<GameObject> Vehicles { get => GameManager.Instance.CarCreator.CarList; }

    private void FixedUpdate()
    {
        if (CompletedCorrectly == false)
        {
            CarAnger();
        }

        if(!_isDone)
        {
            if (CompletedCorrectly)
            {
                _isDone = true;
            }
        }
    }

    public override void CreateObjects()
    {
        CloseBarriers();
    }

    private void CarAnger()
    {
        if (GameManager.Instance.gamePaused) { return; }
        if(_isClosed)
        {
            // Inside FixedUpdate, Time.deltaTime returns the fixed timestep, so this counts down
            // 60 seconds of game time before any penalty.
            _timer -= Time.deltaTime;
            if(_timer <= 0)
            {
                // RemovePoint locks _canRemovePoint for 10 seconds. With barriers kept closed, one
                // point goes at 60 s and then about one every 10 s, stopping after ten points.
                if(_negativePoints < 10 && _canRemovePoint)
                {
                    StartCoroutine(RemovePoint());
                }

                _honkTimer -= Time.deltaTime;
                if(_honkTimer <= 0)
                {
                    // The int overload of Random.Range excludes its maximum, so the index stays
                    // inside the list.
                    int index = Random.Range(0, Vehicles.Count);
                    CarNavMesh script = Vehicles[index].GetComponent<CarNavMesh>();
                    if(script != null)
                    {
                        // Only a nearly stopped car honks. If a moving car is picked, this round
                        // stays silent and the honk timer still resets.
                        if(script.CurrentSpeed < 0.1f)
                        {
                            script.SetAngerParticleEnabled(true);
                            script.PlayHonkSound();
                        }
                    }
                    _honkTimer = Random.Range(1f, 5f);
                }
            }
        }
        else
        {
            // While the barriers are open the grace period refills, so closing them again restarts
            // the full 60 s countdown.
            _timer = 60;
        }
    }

    IEnumerator RemovePoint()
    {
        // The flag is cleared before the wait, so the following physics steps do not start a
        // second coroutine.
        _canRemovePoint = false;
        ScoreManager.Instance.AddScore(-1);
        _negativePoints++;
        yield return new WaitForSeconds(10);
        _canRemovePoint = true;
    }


    private void OpenBarriers()
    {
        for (int i = 0; i < taskObjectList.Count; i++)
        {
            Animator anim = taskObjectList[i].GetComponent<Animator>();
            if (anim != null)
            {
                anim.SetBool("isClose", false);
            }
        }
    }

    private void CloseBarriers()
    {
        for (int i = 0; i < taskObjectList.Count; i++)
        {
            Animator anim = taskObjectList[i].GetComponent<Animator>();
            if (anim != null)
            {
                anim.SetBool("isClose", true);
            }
        }
    }

    /// <summary>
    /// Checking the animator flag first keeps _closedInt from counting the same barrier twice on
    /// repeated calls.
    /// </summary>
    private void OpenBarrier(int index)
    {
        Animator anim = taskObjectList[index].GetComponent<Animator>();

        if (anim != null)
        {
            if (anim.GetBool("isClose"))
            {
                _closedInt--;
                anim.SetBool("isClose", false);
            }

        }
    }

    private void CloseBarrier(int index)
    {
        Animator anim = taskObjectList[index].GetComponent<Animator>();

        if (anim != null)
        {
            if (!anim.GetBool("isClose"))
            {
                _closedInt++;
                anim.SetBool("isClose", true);
            }
        }
    }

    /// <summary>
    /// Keeping the barriers closed logs a history entry with 1 and false, grants no points and
    /// leaves the penalty countdown running.
    /// </summary>
    public override void ExecuteCorrect()
    {
        if (_isDone)
        {
            return;
        }
        _isClosed = true;
        TaskHistoryManager.Instance.AddNewTask(this, 1, false, gameObject);

        CloseBarriers();
    }

    public override void ExecuteIncorrect1()
    {
        if (_isDone)
        {
            return;
        }

        _isClosed = false;
        TaskHistoryManager.Instance.AddNewTask(this, 2, true, gameObject);

        // canChangeScore makes the 10 points a one-time award.
        if (canChangeScore)
        {
            ScoreManager.Instance.AddScore(10);
            canChangeScore = false;
        }

        // From the next physics step this stops CarAnger and lets FixedUpdate latch _isDone.
        CompletedCorrectly = true;
        HasBeenAnsweredCorrectly = true;
        OpenBarriers();
    }

    public void AddVehicle(GameObject vehicle)
    {
        Vehicles.Add(vehicle);
    }
}
