/*
 * Broadcasts each collider that enters or leaves this trigger through a static action, passing
 * true on entry and false on exit.
 */
using UnityEngine;
using UnityEngine.Events;

public class StopObject : MonoBehaviour
{
    public static UnityAction<GameObject, bool> StopGameObjectAction;

    private void OnTriggerEnter(Collider other)
    {
        StopGameObjectAction?.Invoke(other.gameObject, true);
    }

    private void OnTriggerExit(Collider other)
    {
        StopGameObjectAction?.Invoke(other.gameObject, false);
    }
}
