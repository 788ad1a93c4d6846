/*
 * Drives a NavMeshAgent vehicle through a first-in, first-out list of TaskObjects. It heads for
 * the first object of the first queued task; within 15 units it holds position, waits 1 s, calls
 * ExecuteTaskDelayed, waits 0.5 s and removes that task. With nothing queued it returns to where
 * it stood at Start. Engine pitch and volume follow its speed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Audio;

public class ExcavatorNavMesh : MonoBehaviour
{
    NavMeshAgent _navAgent;
    List<TaskObject> _taskObjects;
    /// <summary>
    /// True from arrival until the task is removed; it holds the agent in place and keeps DoTask
    /// from starting twice.
    /// </summary>
    bool _doingTask;
    Vector3 _defaultPos;

    AudioSource audioSource;
    float _pitch;
    float _volume;

    void Start()
    {
        _navAgent = GetComponent<NavMeshAgent>();
        _taskObjects = new List<TaskObject>();
        _defaultPos = transform.position;
        audioSource = GetComponentInChildren<AudioSource>();
    }

    private void Update()
    {
        MoveToDestination();
        SetAudioSettings();
    }

    private void UpdateRotation()
    {
        RaycastHit hit;
        Physics.Raycast(transform.position, Vector3.down, out hit, 5f);
        Quaternion newGroundRot = Quaternion.FromToRotation(Vector3.up, hit.normal);
        Quaternion targetRot = Quaternion.LookRotation(transform.forward);
        transform.rotation = Quaternion.Lerp(transform.rotation, newGroundRot * targetRot, 0.1f);
    }

    void MoveToDestination()
    {
        if (_taskObjects.Count > 0)
        {
            // While working, the destination is its own position, so the agent stays put.
            _navAgent.SetDestination(_doingTask ? transform.position : _taskObjects[0].TaskObjectList[0].transform.position);
            if (Vector3.Distance(transform.position, _taskObjects[0].TaskObjectList[0].transform.position) < 15f && !_doingTask)
            {
                _doingTask = true;
                StartCoroutine(DoTask());
            }
        }
        else
        {
            _navAgent.SetDestination(_defaultPos);
        }

    }

    void SetAudioSettings()
    {
        // Current speed as a fraction of the agent's top speed, which pitch and volume ease
        // toward.
        float velocity = _navAgent.velocity.magnitude / _navAgent.speed;
        _pitch = Mathf.Lerp(_pitch, velocity, Time.deltaTime * 2.5f);
        _volume = Mathf.Lerp(_volume, velocity, Time.deltaTime * 5f);

        // Away from home by more than 0.5 units, or while working, the engine never drops below
        // half pitch and volume; at home it can fade to silence.
        if (Vector3.Distance(transform.position, _defaultPos) > 0.5f || _doingTask)
        {
            _pitch = Mathf.Clamp(_pitch, 0.5f, 1f);
            _volume = Mathf.Clamp(_volume, 0.5f, 1f);
        }

        audioSource.pitch = _pitch;
        audioSource.volume = _volume;

    }

    IEnumerator DoTask()
    {
        yield return new WaitForSeconds(1f);
        _taskObjects[0].ExecuteTaskDelayed();
        yield return new WaitForSeconds(0.5f);
        _taskObjects.RemoveAt(0);
        _doingTask = false;
    }

    /// <summary>
    /// Tasks run in the order added; one added twice is visited twice.
    /// </summary>
    public void AddTaskObject(TaskObject obj)
    {
        _taskObjects.Add(obj);
    }

}
