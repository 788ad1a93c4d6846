/*
 * Opens the small dialogue from either character side button and drives the TV's Highlighted and
 * Normal animator bools.
 */
using UnityEngine;
using UnityEngine.UI;

public class SideButtons : MonoBehaviour
{
    [SerializeField] private Button rtvhButton;
    [SerializeField] private Button tvButton;

    [SerializeField] private Animator tvAnimator;

    private void Start()
    {
        rtvhButton.onClick.AddListener(CharacterButtonOnClicked);
        tvButton.onClick.AddListener(CharacterButtonOnClicked);
    }

    private void CharacterButtonOnClicked()
    {
        DialogueManager.Instance.SetSmallDialogueActive();
    }

    public void ChangeTVAnimationState(bool state)
    {
        // Each branch sets one bool to true and leaves the other unchanged.
        if (state)
        {
            tvAnimator.SetBool("Highlighted", true);
        }
        else
        {
            tvAnimator.SetBool("Normal", true);
        }
    }
}
