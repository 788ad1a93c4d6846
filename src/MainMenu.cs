/*
 * Wires the main menu buttons: play starts the intro video, settings opens the settings panel and
 * exit quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    [SerializeField] private Button playButton;
    [SerializeField] private Button settingsButton;
    [SerializeField] private Button exitButton;
    [SerializeField] private Settings settings;
    [SerializeField] private GameIntroVideo gameIntroVideo;

    private void Start()
    {
        // Listeners are added in code, so they need no Inspector setup.
        playButton.onClick.AddListener(PlayButtonOnClicked);
        settingsButton.onClick.AddListener(SettingsButtonOnClicked);
        exitButton.onClick.AddListener(ExitButtonOnClicked);
    }

    private void PlayButtonOnClicked()
    {
        // Play does not load a scene itself; GameIntroVideo loads it when the intro ends or is
        // skipped.
        gameIntroVideo.StartClip();
    }

    private void SettingsButtonOnClicked()
    {
        settings.ShowPanel();
    }

    // exit always works in full screen much better than in game!
    private void ExitButtonOnClicked()
    {
        Application.Quit();
    }
}
