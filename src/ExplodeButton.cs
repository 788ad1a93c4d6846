/*
 * Runs the explosion sequence when its button is clicked: it hides the button, switches to
 * explosion controls and clears the selected task. A timed coroutine then frames the charges with
 * the automatic camera, plays the warning, starts the BlastEffect and throws every SignsTask away
 * from it. Finally it hands the camera back and moves the task phase to PostBlast.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ExplodeButton : MonoBehaviour
{
    [SerializeField]
    private Button _button;

    [SerializeField]
    private GameObject _buttonObject;

    [SerializeField]
    private bool _isVisible;

    [SerializeField]
    private Animator _buttonAppearAnim;

    private BlastEffect blastEffect;

    // Start is called before the first frame update
    void Start()
    {
        _isVisible = false;
        _button.onClick.AddListener(Explode);
        blastEffect = FindObjectOfType<BlastEffect>();
    }

    private void HideExplodeButton()
    {
        _buttonAppearAnim.Play("Disabled");
    }

    public void ShowExplodeButton()
    {
        _isVisible = true;
        _buttonObject.SetActive(true);
        _buttonAppearAnim.Play("Selected");
    }

    public void Explode()
    {
        HideExplodeButton();

        // The coroutine runs on this component, so it stops if this object is disabled or
        // destroyed partway through.
        StartCoroutine(ExplodeCoroutine());
        GameManager.Instance.EnableExplosionControls();

        TaskManager.Instance.ResetSelectedTaskObjectDataAndUI();
    }

    IEnumerator ExplodeCoroutine()
    {
        // The automatic camera frames the charges: their centre, from their viewing distance.
        GameManager.Instance.SetAutomaticCameraTarget(blastEffect.centerPos, blastEffect.distance);
        GameManager.Instance.ChangeAutomaticCameraActivity(true);

        // Timing of the whole sequence: 1.5 s to the warning, 10 s more to the blast, 5 s while
        // the signs fly, then 0.5 s before the phase changes.
        yield return new WaitForSeconds(1.5f);

        blastEffect.StartWarningSound();

        yield return new WaitForSeconds(10.0f);

        blastEffect.StartBlastEffect();

        SignsTask[] signObjects = FindObjectsOfType<SignsTask>();

        foreach(SignsTask signObj in signObjects)
        {
            // Each sign is pushed along the direction from the BlastEffect's own position, not
            // from centerPos, and its distance is passed along too.
            Vector3 dir = Vector3.Normalize(signObj.transform.position - blastEffect.transform.position);
            float dist = Vector3.Distance(blastEffect.transform.position, signObj.transform.position);

            signObj.BlastObject(dir, dist);
        }

        yield return new WaitForSeconds(5.0f);

        // The player position is set from the automatic camera before that camera is switched off.
        GameManager.Instance.SetPlayerPositionToAutomaticCamera();
        GameManager.Instance.ChangeAutomaticCameraActivity(false);

        yield return new WaitForSeconds(0.5f);

        TaskManager.Instance.CurrentPhase = TaskPhase.PostBlast;

    }
}
