/*
 * Records the local position and rotation of each assigned transform at start, and restores them
 * whenever TaskManager raises PostBlastPhaseStarted. Both lists are filled in array order, so
 * entry i in each list belongs to element i of the array.
 */
using System.Collections.Generic;
using UnityEngine;

public class PreBlastObjectTransform : MonoBehaviour
{
    List<Vector3> defaultPositions = new List<Vector3>();
    List<Quaternion> defaultRotations = new List<Quaternion>();
    [SerializeField]
    Transform[] defaulTransformArray;

    // Start is called before the first frame update
    void Start()
    {
        GetDefaultPosAndRot();
    }

    void OnEnable()
    {
        // Subscribed only while enabled, so a disabled component leaves its transforms where they
        // are.
        TaskManager.PostBlastPhaseStarted += ReturnDefaultTransform;
    }

    void OnDisable()
    {
        TaskManager.PostBlastPhaseStarted -= ReturnDefaultTransform;
    }

    void GetDefaultPosAndRot()
    {
        for (int i = 0; i < defaulTransformArray.Length; i++)
        {
            Vector3 defaultPos = defaulTransformArray[i].transform.localPosition;
            Quaternion defaultRot = defaulTransformArray[i].transform.localRotation;
            defaultPositions.Add(defaultPos);
            defaultRotations.Add(defaultRot);
        }
    }

    /// <summary>
    /// Relies on Start having filled both lists with one entry per array element; the array must
    /// not change between the two calls, because the same index is used for both.
    /// </summary>
    public void ReturnDefaultTransform()
    {
        for (int i = 0; i < defaulTransformArray.Length; i++)
        {
            Transform defaultTransform = defaulTransformArray[i].transform;
            defaultTransform.localPosition = defaultPositions[i];
            defaultTransform.localRotation = defaultRotations[i];
        }
    }

}
