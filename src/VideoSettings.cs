using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class VideoSettings : MonoBehaviour
{
    [SerializeField] private Toggle _toggleFullscreen;
    [SerializeField] private Dropdown _dropdownResolution, _dropdownQuality;
    [SerializeField] private Slider _mouseSlider;
    private float _mouseSensitivity;

    Resolution[] resolutions;
    private bool canSaveResolution = false;

    // Start is called before the first frame update
    void Start()
    {
        LoadSettings();
    }

    /// <summary>
    /// Load settings at the start.
    /// </summary>
    private void LoadSettings()
    {
        // The toggle is driven from the live screen state, not PlayerPrefs, so the saved
        // "Resolution" string is never read back here.
        bool _isFullscreen = Screen.fullScreen;
        _toggleFullscreen.isOn = _isFullscreen;

        // Load quality from Quality Settings.
        int _qualityIndex = QualitySettings.GetQualityLevel();
        _dropdownQuality.value = _qualityIndex;

        // Set resolution and load resolution list. Only 60 Hz resolutions are listed. The window's
        // own size is kept; the display's would replace a smaller window chosen earlier.
        Screen.SetResolution(Screen.width, Screen.height, _isFullscreen);
        // Any mode whose refresh rate is not exactly 60 is dropped; on displays without a 60 Hz
        // mode the list stays empty and the dropdown gets no options.
        resolutions = Screen.resolutions.Where(r => r.refreshRate == 60).ToArray();

        // Loop through resolution and select current one.
        for (int i = 0; i < resolutions.Length; i++)
        {
            string option = resolutions[i].width + "x" + resolutions[i].height;

            // Options are appended to whatever the dropdown already holds, so index i only matches
            // resolutions[i] if the dropdown starts empty.
            _dropdownResolution.options.Add(new Dropdown.OptionData());
            _dropdownResolution.options[i].text = option;

            if(resolutions[i].width == Screen.width && resolutions[i].height == Screen.height)
            {
                // If several refresh rates share a size the last match wins; if none match, the
                // dropdown keeps its prior value.
                _dropdownResolution.value = i;
            }
        }

        // Set only after the dropdown is filled, so value changes made while loading do not
        // trigger ChangeResolution and save a resolution.
        canSaveResolution = true;


        // Defaults to 1 when no sensitivity has been saved.
        _mouseSlider.value = PlayerPrefs.GetFloat("MouseSensitivity", 1);
    }

    /// <summary>
    /// Click event for toggle.
    /// </summary>
    public void ToggleFullscreen(Toggle toggle)
    {
        Screen.fullScreen = toggle.isOn;
    }

    /// <summary>
    /// Click event for quality dropdown.
    /// </summary>
    public void ChangeQuality(Dropdown dropdown)
    {
        QualitySettings.SetQualityLevel(dropdown.value, true);
    }

    /// <summary>
    /// Click event for resolution dropdown.
    /// </summary>
    /// <param name="dropdown"></param>
    public void ChangeResolution(Dropdown dropdown)
    {
        // Guards against dropdown events fired during LoadSettings, before the resolutions array
        // is complete.
        if (!canSaveResolution)
        {
            return;
        }

        // Get selected number and set screen to selected resolution.
        int index = dropdown.value;
        Debug.Log("value" + index);
        int width = resolutions[index].width;
        int height = resolutions[index].height;
        Screen.SetResolution(width, height, Screen.fullScreen);

        // Stored as "WIDTHxHEIGHT", for example "1920x1080".
        string reso = width + "x" + height;
        Debug.Log("new reso " + reso);
        PlayerPrefs.SetString("Resolution", reso);
        PlayerPrefs.Save();
    }

    public void SetMouseSensitivity(Slider slider)
    {
        _mouseSensitivity = slider.value;
        PlayerPrefs.SetFloat("MouseSensitivity", _mouseSensitivity);
        PlayerPrefs.Save();
    }
}
