/*
 * Starts the assigned dialogue once at scene start, or does nothing if none is set.
 */
using UnityEngine;

public class StartDialogue : MonoBehaviour
{
    [SerializeField] private Dialogue _startDialogue;

    private void Start()
    {
        if(_startDialogue != null)
        {
            DialogueManager.Instance.StartDialogueSingle(_startDialogue);
        }
    }
}
