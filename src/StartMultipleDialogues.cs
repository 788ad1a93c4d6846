using UnityEngine;

/// <summary>
/// Starts its dialogue list once, in Start, after DialogueManager has initialised.
/// </summary>
public class StartMultipleDialogues : MonoBehaviour
{
    [SerializeField] private Dialogue[] _startDialogues;
    // Start is called before the first frame update
    void Start()
    {
        DialogueManager.Instance.StartDialogueMultiple(_startDialogues);
    }
}
