using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour
{
    [SerializeField] private GameObject settingsPanel;
    [SerializeField] private Button fiButton, enButton, exitButton;
    [SerializeField] private Image fiButtonHighlightImage, enButtonHighlightImage;
    [SerializeField] private Animation settingsPanelAnimation;

    [SerializeField] private GameIntroVideo gameIntroVideo;

    // Start is called before the first frame update
    void Start()
    {
        fiButton.onClick.AddListener(FiButtonOnClicked);
        enButton.onClick.AddListener(EnButtonOnClicked);
        exitButton.onClick.AddListener(ExitButtonOnClicked);

        LoadLanguageSettings();
    }

    /// <summary>
    /// Load saved language setting from PlayerPrefs.
    /// </summary>
    private void LoadLanguageSettings()
    {
        // Finnish is the default when no language has been saved; any stored value other than "fi"
        // falls through to English.
        string lang = PlayerPrefs.GetString("language", "fi");
        if(lang == "fi")
        {
            // Reuses the click handler so the highlight, localization and intro video clip all
            // match the loaded language; it also saves the value again.
            FiButtonOnClicked();
        }
        else
        {
            EnButtonOnClicked();
        }
    }

    /// <summary>
    /// Save language to PlayerPrefs.
    /// </summary>
    /// <param name="lang">language</param>
    private void SaveSettings(string lang)
    {
        PlayerPrefs.SetString("language", lang);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Click event for Finnish language.
    /// </summary>
    private void FiButtonOnClicked()
    {
        // LocalizationManager.Instance must already exist when Start runs here, or this throws on
        // first load.
        LocalizationManager.Instance.ChangeLanguge(Language.fi);
        fiButtonHighlightImage.enabled = true;
        enButtonHighlightImage.enabled = false;
        gameIntroVideo.ChangeClip(Language.fi);
        SaveSettings("fi");
    }

    /// <summary>
    /// Click event for English language.
    /// </summary>
    private void EnButtonOnClicked()
    {
        LocalizationManager.Instance.ChangeLanguge(Language.en);
        fiButtonHighlightImage.enabled = false;
        enButtonHighlightImage.enabled = true;
        gameIntroVideo.ChangeClip(Language.en);
        SaveSettings("en");
    }
    /// <summary>
    /// Click event for exit button.
    /// </summary>
    private void ExitButtonOnClicked()
    {
        // Same as HidePanel; both only deactivate the panel, with no closing animation.
        settingsPanel.SetActive(false);
    }

    /// <summary>
    /// Show panel (from play animation).
    /// </summary>
    public void ShowPanel()
    {
        settingsPanel.SetActive(true);
        // The panel is activated first because an Animation on an inactive object does not play.
        settingsPanelAnimation.Play();
    }

    /// <summary>
    /// Hide panel (from play animation).
    /// </summary>
    public void HidePanel()
    {
        settingsPanel.SetActive(false);
    }
}
