/*
 * Checks LocalizationManager through a MainMenu scene with one label: the label follows the
 * language, empty entries fall back to another language, and a missing file leaves keys and
 * language as they were. Host and Resources.Folder are shared by the whole process, so parallel
 * runs are turned off for the assembly, and each test that points Resources.Folder at its own
 * folder restores it in a finally block.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LocalizationTests
{
    /// <summary>
    /// Set by the scene builder each time LoadScene runs, so each test reads the label of its own
    /// scene.
    /// </summary>
    private static Text Label;

    // A scene holding a LocalizationManager and one LocalizedText label, as the menus do.
    private static void LoadScene()
    {
        Host.Reset();
        Host.AddScene("MainMenu", () =>
        {
            new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
            // Created with a RectTransform so that Graphic.rectTransform is not null.
            GameObject label = new GameObject("Label", typeof(RectTransform));
            Label = label.AddComponent<Text>();
            label.AddComponent<LocalizedText>().Key = "_build";
        });
        Host.LoadScene("MainMenu");
    }

    [Fact]
    public void TextsComeFromTheTranslationsFileAndFollowTheLanguage()
    {
        LoadScene();
        Assert.Equal("Rakenna", Label.text);

        // Changing the language must rewrite the live label at once, and an unknown key must come
        // back unchanged.
        LocalizationManager.Instance.ChangeLanguge(Language.en);

        Assert.Equal("Build", Label.text);
        Assert.Equal("en", LocalizationManager.Instance.CurrentLanguage);
        Assert.Equal("_noSuchKey", LocalizationManager.Instance.GetLocalization("_noSuchKey"));
    }

    [Fact]
    public void AnEmptyTextFallsBackToAnotherLanguage()
    {
        string folder = Resources.Folder;
        // The Data folder beside the test binaries holds keys that are filled in for only some
        // languages, plus one key listed twice.
        Resources.Folder = Path.Combine(System.AppContext.BaseDirectory, "Data");
        try
        {
            LoadScene();
            LocalizationManager manager = LocalizationManager.Instance;
            Assert.Equal("English only", manager.GetLocalization("onlyEn"));

            manager.LoadLocalizedText("en");
            Assert.Equal("Vain suomeksi", manager.GetLocalization("onlyFi"));

            manager.LoadLocalizedText("sv");
            Assert.Equal("Svenska", manager.GetLocalization("all"));
            Assert.Equal("English only", manager.GetLocalization("onlyEn"));
            Assert.Equal("Vain suomeksi", manager.GetLocalization("onlyFi"));
            Assert.Contains("Warning: Localization file contains key multiple times: all", Host.TakeLog());
        }
        finally
        {
            Resources.Folder = folder;
        }
    }

    [Fact]
    public void AMissingFileLeavesTheKeysAndTheLanguageAsTheyWere()
    {
        string folder = Resources.Folder;
        Resources.Folder = Path.Combine(Path.GetTempPath(), "no-resources-here");
        try
        {
            LoadScene();
            LocalizationManager.Instance.ChangeLanguge(Language.en);

            Assert.Equal("_build", LocalizationManager.Instance.GetLocalization("_build"));
            Assert.Equal("fi", LocalizationManager.Instance.CurrentLanguage);
            Assert.Contains("Error: File not present", Host.TakeLog());
        }
        finally
        {
            Resources.Folder = folder;
        }
    }
}
