/*
 * Drives the main menu from a fresh Session, which starts there, through its play, language,
 * volume, display and exit controls. Restart opens a new session over the saved preferences, so
 * checks made after it show what was stored.
 */
using UnityEngine;
using Xunit;

public class MainMenuTests
{
    [Fact]
    public void PlayShowsTheClipOfTheLanguageThenLoadsTheSite()
    {
        Session game = new Session();
        // A space press before Play must neither show the intro nor leave the menu.
        Assert.DoesNotContain("IntroContainer", game.Do("key space 0.1"));
        Assert.Equal("MainMenu", Host.ActiveScene);

        Assert.Contains("IntroContainer: image, video intro_fi", game.Do("click Play", "wait 1"));
        // About 5.2 s after Play the clip ends and the site loads. The second session shows that
        // Escape skips the clip within a second.
        game.Do("wait 4.2");
        Assert.Equal("MainScene", Host.ActiveScene);

        game = new Session();
        game.Do("click Play", "wait 1", "key escape 0.1");
        Assert.Equal("MainScene", Host.ActiveScene);
    }

    [Fact]
    public void LanguageSwitchesTheTextsTheClipAndTheHighlightAndIsSaved()
    {
        Session game = new Session();
        string screen = game.Do("click Settings", "click English");
        Assert.Contains("PlayLabel: \"Play\"", screen);
        Assert.Contains("EnHighlight: image", screen);
        Assert.DoesNotContain("FiHighlight", screen);
        Assert.DoesNotContain("SettingsPanel", game.Do("click Close"));
        Assert.Contains("video intro_en", game.Do("click Play"));

        // English must survive a restart, and choosing Suomi after another restart must bring the
        // Finnish labels back.
        screen = game.Restart().Do("click Settings");
        Assert.Contains("SettingsLabel: \"Settings\"", screen);
        Assert.Contains("EnHighlight: image", screen);
        Assert.Contains("PlayLabel: \"Pelaa\"", game.Restart().Do("click Settings", "click Suomi"));
    }

    [Fact]
    public void AVolumeSliderSetsItsMixerLevelInDecibelsAndAllFourAreSaved()
    {
        Session game = new Session();
        string screen = game.Do("click Settings", "set MasterVolume 0.1", "set MusicVolume 1", "set DialogueVolume 0.5");
        // Each level matches 20 × log10 of its slider value: 0.1 gives -20.0 dB, 1 gives 0.0 dB,
        // and 0.5 gives 20 × -0.301 = -6.02, shown as -6.0. Sfx was left alone and stays at 0.0
        // dB.
        Assert.Contains("Mixer: Master -20.0 dB, Music 0.0 dB, Sfx 0.0 dB, Dialogue -6.0 dB", screen);

        screen = game.Restart().Do("click Settings");
        Assert.Contains("MasterVolume: slider 0.1", screen);
        Assert.Contains("DialogueVolume: slider 0.5", screen);
        Assert.Contains("Mixer: Master -20.0 dB, Music 0.0 dB, Sfx 0.0 dB, Dialogue -6.0 dB", screen);
    }

    [Fact]
    public void DisplaySettingsApplyAndTheMouseSensitivityIsSaved()
    {
        Session game = new Session();
        string screen = game.Do("click Settings");
        Assert.Contains("Resolution: dropdown 1920x1080 of 3", screen);

        game.Do("set Fullscreen off", "set Quality Low", "set Resolution 1280x720", "set MouseSensitivity 2.5");
        Assert.False(Screen.fullScreen);
        Assert.Equal(0, QualitySettings.GetQualityLevel());
        Assert.Equal(1280, Screen.width);
        Assert.Equal("1280x720", PlayerPrefs.GetString("Resolution"));
        // The layout scales with the screen: the buttons near its edges are still there to click.
        Assert.Contains("English: button", game.Do());
        // At 1280 wide the screen scale is 1280 / 1920 = 0.667, so an element centred at x 1800 on
        // the canvas lands at x 1200, still inside the screen.
        Assert.Contains("PlayLabel: \"Play\"", game.Do("click English"));

        // After a restart every display choice and the sensitivity must come back from the saved
        // preferences.
        screen = game.Restart().Do("click Settings");
        Assert.Contains("MouseSensitivity: slider 2.5", screen);
        Assert.Contains("Fullscreen: toggle off", screen);
        Assert.Contains("Quality: dropdown Low of 3", screen);
        Assert.Contains("Resolution: dropdown 1280x720 of 3", screen);
        Assert.Equal(2.5f, PlayerPrefs.GetFloat("MouseSensitivity"));
    }

    [Fact]
    public void TheVersionShowsAndExitEndsTheGame()
    {
        Session game = new Session();
        Assert.Contains("VersionNumber: \"1.0.0\"", game.Do());
        game.Do("click Exit");
        // Exit must mark the session's shell as done.
        Assert.True(game.Shell.Done);
    }
}
