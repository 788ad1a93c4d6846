/*
 * Plays the localized intro video from the main menu. It loads build scene 1 when the video ends
 * or when the player skips it.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.SceneManagement;
using UnityEngine.InputSystem;

public class GameIntroVideo : MonoBehaviour
{
    [SerializeField] private VideoPlayer videoPlayer;
    [SerializeField] private GameObject container;
    [SerializeField] private VideoClip enVideoClip;
    [SerializeField] private VideoClip fiVideoClip;

    private void Start()
    {
        // loopPointReached fires when the clip finishes, so the game scene loads after playback.
        videoPlayer.loopPointReached += EndReached;
    }

    private void EndReached(UnityEngine.Video.VideoPlayer videoPlayer)
    {
        SceneManager.LoadScene(1);
    }

    public void ChangeClip(Language language)
    {
        if (language == Language.fi)
        {
            videoPlayer.clip = fiVideoClip;
        }
        else
        {
            videoPlayer.clip = enVideoClip;
        }
    }

    // Called from Main Menu
    public void StartClip()
    {
        container.SetActive(true);
        videoPlayer.Play();
    }

    public void SkipIntro(InputAction.CallbackContext value)
    {
        // Skipping works only once StartClip has shown the intro container.
        if (!container.activeInHierarchy)
        {
            return;
        }

        // Only the started phase counts, so one press loads the scene once instead of on every
        // callback phase.
        if (!value.started)
        {
            return;
        }

        SceneManager.LoadScene(1);
    }
}
