using UnityEngine;

/// <summary>
/// Debug helper: U replaces the dialogue queue with two dialogues and starts them, T clears the
/// queue.
/// </summary>
public class DialogueTest : MonoBehaviour
{
    [SerializeField] private Dialogue dialogue;
    [SerializeField] private Dialogue dialogue2;
    private DialogueManager dm;

    // Start is called before the first frame update
    void Start()
    {
        dm = FindObjectOfType<DialogueManager>();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.U))
        {
            // Clearing first keeps repeated U presses from stacking copies of the same dialogues.
            dm.ClearDialogueQueue();
            dm.AddDialogueToQueue(dialogue);
            dm.AddDialogueToQueue(dialogue2);
            dm.StartDialogue();
        }

        if (Input.GetKeyDown(KeyCode.T))
        {
            dm.ClearDialogueQueue();
        }
    }
}
