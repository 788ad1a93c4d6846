/*
 * Keeps four audio channels (master, music, effects, dialogue) in step across UI sliders, an
 * AudioMixer and PlayerPrefs. Start loads the mixer from Resources, then LoadSettings reads the
 * saved linear volumes (default 1), puts them on the sliders and sets the mixer in decibels. Each
 * public setter is called with a slider. It stores that slider's value, updates the matching mixer
 * parameter and saves all four values. Each channel uses one key string as both its PlayerPrefs
 * key and its exposed mixer parameter name.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

public class AudioSettings : MonoBehaviour
{
    private AudioMixer _audioMixer;
    private float _masterVolume, _musicVolume, _sfxVolume, _dialogueVolume;
    [SerializeField] private Slider _masterSlider, _musicSlider, _sfxSlider, _dialogueSlider;

    // Start is called before the first frame update
    void Start()
    {
        // This must run before LoadSettings, which calls SetFloat on the mixer; the `as` cast
        // leaves the field null if the loaded asset is not an AudioMixer.
        _audioMixer = Resources.Load("AudioMixer") as AudioMixer;
        LoadSettings();
    }

    /// <summary>
    /// Converts a linear slider value to decibels for the mixer.
    /// </summary>
    private float ToDecibels(float volume)
    {
        // Linear to decibels as 20·log10(v): 1 gives 0 dB, 0.5 gives about -6.02 dB and 0.1 gives
        // -20 dB.
        return Mathf.Log10(volume) * 20f;
    }

    /// <summary>
    /// Load saved volumes from PlayerPrefs and apply them to sliders and mixer.
    /// </summary>
    private void LoadSettings()
    {
        _masterVolume = PlayerPrefs.GetFloat("Master", 1f);
        _musicVolume = PlayerPrefs.GetFloat("Music", 1f);
        _sfxVolume = PlayerPrefs.GetFloat("Sfx", 1f);
        _dialogueVolume = PlayerPrefs.GetFloat("Dialogue", 1f);

        _masterSlider.value = _masterVolume;
        _musicSlider.value = _musicVolume;
        _sfxSlider.value = _sfxVolume;
        _dialogueSlider.value = _dialogueVolume;

        _audioMixer.SetFloat("Master", ToDecibels(_masterVolume));
        _audioMixer.SetFloat("Music", ToDecibels(_musicVolume));
        _audioMixer.SetFloat("Sfx", ToDecibels(_sfxVolume));
        _audioMixer.SetFloat("Dialogue", ToDecibels(_dialogueVolume));
    }

    public void SetMasterVolume(Slider slider)
    {
        // The value comes from the slider argument, not the serialized field, so whichever slider
        // the UI passes drives this channel.
        _masterVolume = slider.value;
        _audioMixer.SetFloat("Master", ToDecibels(_masterVolume));
        // SaveSettings writes all four fields, so the other channels are stored again with their
        // current values.
        SaveSettings();
    }

    public void SetMusicVolume(Slider slider)
    {
        _musicVolume = slider.value;
        _audioMixer.SetFloat("Music", ToDecibels(_musicVolume));
        SaveSettings();
    }

    public void SetSfxVolume(Slider slider)
    {
        _sfxVolume = slider.value;
        _audioMixer.SetFloat("Sfx", ToDecibels(_sfxVolume));
        SaveSettings();
    }

    public void SetDialogueVolume(Slider slider)
    {
        _dialogueVolume = slider.value;
        _audioMixer.SetFloat("Dialogue", ToDecibels(_dialogueVolume));
        SaveSettings();
    }

    /// <summary>
    /// Save all volumes to PlayerPrefs.
    /// </summary>
    private void SaveSettings()
    {
        PlayerPrefs.SetFloat("Master", _masterVolume);
        PlayerPrefs.SetFloat("Music", _musicVolume);
        PlayerPrefs.SetFloat("Sfx", _sfxVolume);
        PlayerPrefs.SetFloat("Dialogue", _dialogueVolume);
        PlayerPrefs.Save();
    }
}
