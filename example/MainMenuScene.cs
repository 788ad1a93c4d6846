using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>The main menu: play with its intro clip, the settings panel, the version and exit.</summary>
public static class MainMenuScene
{
    /// <summary>
    /// Builds the whole menu in one pass. Each component exists before the Set call that hands it
    /// to another, so MainMenu comes last, once Settings and GameIntroVideo are in place.
    /// </summary>
    public static void Create()
    {
        GameObject camera = Build.Object("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.transform.position = new Vector3(0, 10, -10);
        Build.Object("EventSystem").AddComponent<EventSystem>();
        Build.Object("LocalizationManager").AddComponent<LocalizationManager>();

        Transform canvas = Build.Ui("Canvas", null, 0, 0, 0, 0).transform;
        GameObject menu = Build.Ui("MainMenu", canvas, 960, 540, 0, 0);
        Button play = Build.Button("Play", menu.transform, 0, 60, "_play");
        Button settingsButton = Build.Button("Settings", menu.transform, 0, -40, "_settings");
        Button exit = Build.Button("Exit", menu.transform, 0, -140, "_exit");
        Build.Text("VersionNumber", canvas, 1800, 40).gameObject.AddComponent<versionNumber>();

        GameObject settingsMenu = Build.Ui("SettingsMenu", canvas, 960, 540, 0, 0);
        Image panel = Build.Image("SettingsPanel", settingsMenu.transform, 0, 0, 1200, 900);
        // The panel starts hidden. Its 0.3 s "PanelOpen" clip goes to Settings below as
        // settingsPanelAnimation.
        panel.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = "PanelOpen", length = 0.3f };
        panel.gameObject.SetActive(false);
        Transform p = panel.transform;
        Build.Text("SettingsTitle", p, 0, 400, "_settings");
        Button fi = Build.Button("Suomi", p, -300, 300, "_languageFi");
        Image fiHighlight = Build.Image("FiHighlight", fi.transform, 0, -40, 300, 8);
        Button en = Build.Button("English", p, 300, 300, "_languageEn");
        Image enHighlight = Build.Image("EnHighlight", en.transform, 0, -40, 300, 8);
        Button close = Build.Button("CloseSettings", p, 0, -380, "_close");

        Slider master = VolumeSlider("MasterVolume", p, 180, "_masterVolume");
        Slider music = VolumeSlider("MusicVolume", p, 120, "_musicVolume");
        Slider sfx = VolumeSlider("SfxVolume", p, 60, "_sfxVolume");
        Slider dialogue = VolumeSlider("DialogueVolume", p, 0, "_dialogueVolume");

        Build.Text("FullscreenLabel", p, -300, -80, "_fullscreen");
        GameObject toggleObject = Build.Ui("Fullscreen", p, 100, -80, 40, 40);
        toggleObject.AddComponent<Image>();
        Toggle fullscreen = toggleObject.AddComponent<Toggle>();
        Dropdown quality = Dropdown("Quality", p, -150, "_quality");
        // Options are added in QualitySettings.names order, so option index i is quality level i.
        foreach (string name in QualitySettings.names)
        {
            quality.options.Add(new Dropdown.OptionData { text = name });
        }
        // The resolution dropdown starts with no options.
        Dropdown resolution = Dropdown("Resolution", p, -220, "_resolution");
        Build.Text("MouseSensitivityLabel", p, -300, -290, "_mouseSensitivity");
        // Sensitivity runs from 0.1 to 5.
        Slider mouse = Build.Slider("MouseSensitivity", p, 100, -290, 0.1f, 5f);

        GameObject intro = Build.Ui("IntroVideo", canvas, 960, 540, 0, 0);
        GameIntroVideo introVideo = intro.AddComponent<GameIntroVideo>();
        Image container = Build.Image("IntroContainer", intro.transform, 0, 0, 1920, 1080);
        VideoPlayer player = container.gameObject.AddComponent<VideoPlayer>();
        // The video's container starts hidden, so nothing covers the menu before play.
        container.gameObject.SetActive(false);
        // The strings name fields on GameIntroVideo; renaming a field there means changing its
        // string here.
        introVideo.Set("videoPlayer", player).Set("container", container.gameObject)
            .Set("fiVideoClip", new VideoClip("intro_fi", 5)).Set("enVideoClip", new VideoClip("intro_en", 5));
        // Skip comes from the "Menu" action map, which is this PlayerInput's default.
        PlayerInput input = intro.AddComponent<PlayerInput>();
        input.defaultActionMap = "Menu";
        Bindings.Wire(input, "Menu", "Skip", introVideo.SkipIntro);

        Settings settings = settingsMenu.AddComponent<Settings>();
        settings.Set("settingsPanel", panel.gameObject).Set("fiButton", fi).Set("enButton", en).Set("exitButton", close)
            .Set("fiButtonHighlightImage", fiHighlight).Set("enButtonHighlightImage", enHighlight)
            .Set("settingsPanelAnimation", panel.GetComponent<Animation>()).Set("gameIntroVideo", introVideo);

        AudioSettings audio = settingsMenu.AddComponent<AudioSettings>();
        audio.Set("_masterSlider", master).Set("_musicSlider", music).Set("_sfxSlider", sfx).Set("_dialogueSlider", dialogue);
        // The slider's new value is dropped, and each handler is given the slider itself.
        master.onValueChanged.AddListener(_ => audio.SetMasterVolume(master));
        music.onValueChanged.AddListener(_ => audio.SetMusicVolume(music));
        sfx.onValueChanged.AddListener(_ => audio.SetSfxVolume(sfx));
        dialogue.onValueChanged.AddListener(_ => audio.SetDialogueVolume(dialogue));

        VideoSettings video = settingsMenu.AddComponent<VideoSettings>();
        video.Set("_toggleFullscreen", fullscreen).Set("_dropdownResolution", resolution)
            .Set("_dropdownQuality", quality).Set("_mouseSlider", mouse);
        fullscreen.onValueChanged.AddListener(_ => video.ToggleFullscreen(fullscreen));
        quality.onValueChanged.AddListener(_ => video.ChangeQuality(quality));
        resolution.onValueChanged.AddListener(_ => video.ChangeResolution(resolution));
        mouse.onValueChanged.AddListener(_ => video.SetMouseSensitivity(mouse));

        // MainMenu takes Settings and GameIntroVideo, so it has to be added after both.
        menu.AddComponent<MainMenu>().Set("playButton", play).Set("settingsButton", settingsButton)
            .Set("exitButton", exit).Set("settings", settings).Set("gameIntroVideo", introVideo);
    }

    /// <summary>
    /// The label at x -300 and the slider at x 100 share the row's y.
    /// </summary>
    private static Slider VolumeSlider(string name, Transform parent, float y, string key)
    {
        Build.Text(name + "Label", parent, -300, y, key);
        // Above zero, as AudioSettings.ToDecibels needs.
        return Build.Slider(name, parent, 100, y, 0.0001f, 1f);
    }

    /// <summary>
    /// The label at x -300 and the 300 by 40 dropdown at x 100 share the row's y. The dropdown
    /// starts with no options.
    /// </summary>
    private static Dropdown Dropdown(string name, Transform parent, float y, string key)
    {
        Build.Text(name + "Label", parent, -300, y, key);
        GameObject go = Build.Ui(name, parent, 100, y, 300, 40);
        go.AddComponent<Image>();
        return go.AddComponent<Dropdown>();
    }
}
