using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// This class:
/// - Load localizated texts from JSON file
/// - Can change language
/// 
/// JSON (de)serilization information:
/// https://docs.unity3d.com/Manual/JSONSerialization.html
/// </summary>

public class LocalizationManager : MonoBehaviour
{
    bool isReady = false;

    private Dictionary<string, string> localizedText;
    /// <summary>
    /// Loaded from Resources/Localization/translations.
    /// </summary>
    private static string fileName = "translations";
    private string currentLanguage = "fi";
    string[] languages = new string[] { "fi", "en", "sv" };

    private Language selectedLanguage;

    private static LocalizationManager instance;
    public static UnityAction OnUpdateLocalizationTexts;

    public Dictionary<string, string> LocalizedTextDictionary
    {
        get { return localizedText; }
    }

    public static string FileName
    {
        get { return fileName; }
    }

    public Language SelectedLanguage
    {
        get { return selectedLanguage; }
    }

    public string CurrentLanguage
    {
        get { return currentLanguage; }
    }

    public string[] Languages
    {
        get { return languages; }
    }

    /// <summary>
    /// Finds or creates the singleton. A created one logs an error but is still returned so callers
    /// keep working.
    /// </summary>
    public static LocalizationManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(LocalizationManager)) as LocalizationManager;
                if (!instance)
                {
                    instance = new GameObject("LocalizationManager").AddComponent<LocalizationManager>();
                    DontDestroyOnLoad(instance.gameObject);
                    Debug.LogError("There needs to be one active LocalizationManager in the scene");
                }
            }
            // Outside scenes whose name starts with "start_scene", Finnish is loaded on first
            // access if nothing is loaded yet.
            if (instance.LocalizedTextDictionary == null && !SceneManager.GetActiveScene().name.StartsWith("start_scene"))
            {
                instance.LoadLocalizedText("fi");
            }
            return instance;
        }
    }

    public bool IsReady { get => isReady; set => isReady = value; }

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            // A duplicate is destroyed, yet the lines below still run for it in this call.
            Destroy(gameObject);
        }
        // Lets LocalizedText components already listening refresh their text.
        OnUpdateLocalizationTexts?.Invoke();
        DontDestroyOnLoad(gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    /// <summary>
    /// Loads texts based on the selected language from JSON.
    /// </summary>
    /// <param name="language"></param>
    public void LoadLocalizedText(string language="fi")
    {
        // A new dictionary each time, so switching language never leaves texts from the old one.
        localizedText = new Dictionary<string, string>();
        TextAsset textAsset = Resources.Load("Localization/" + fileName) as TextAsset;

        if (textAsset != null)
        {
            string json = textAsset.ToString();
            LocalizationData loadedData = JsonUtility.FromJson<LocalizationData>(json);

            // If the JSON has no items list, loadedData.items is null and this loop throws.
            for (int i = 0; i < loadedData.items.Count; i++)
            {
                string localizedString = "";
                LocalizationItem item = loadedData.items[i];

                // Check that there is no multiple keys in the file
                if (!localizedText.ContainsKey(item.key))
                {
                    switch (language)
                    {
                        case "fi":
                            // Try first selected language
                            localizedString = item.fi;
                            // If got selected language is empty, try to get some language
                            if (string.IsNullOrEmpty(localizedString))
                            {
                                // Fallback chains: fi→en, en→fi, sv→en→fi. Any other code is
                                // treated as fi. A key whose texts are all empty maps to an empty
                                // string.
                                localizedString = item.en;
                            }
                            break;
                        case "en":
                            // Try first selected language
                            localizedString = item.en;
                            // If got selected language is empty, try to get some language
                            if (string.IsNullOrEmpty(localizedString))
                            {
                                localizedString = item.fi;
                            }
                            break;
                        case "sv":
                            // Try first selected language
                            localizedString = item.sv;
                            // If got selected language is empty, try to get some language
                            if (string.IsNullOrEmpty(localizedString))
                            {
                                localizedString = item.en;
                            }
                            if (string.IsNullOrEmpty(localizedString))
                            {
                                localizedString = item.fi;
                            }
                            break;
                        default:
                            // Try first selected language
                            localizedString = item.fi;
                            // If got selected language is empty, try to get some language
                            if (string.IsNullOrEmpty(localizedString))
                            {
                                localizedString = item.en;
                            }
                            break;
                    }
                    localizedText.Add(item.key, localizedString);
                }
                else
                {
                    Debug.LogWarning("Localization file contains key multiple times: " + item.key);
                }
            }
            // The language is changed only when the file loaded; IsReady becomes true either way.
            currentLanguage = language;
        }
        else
        {
            Debug.LogError("File not present");
        }
        IsReady = true;
    }

    /// <summary>
    /// Return a localized version of text, if it doesn't exist return the given text as it is.
    /// </summary>
    /// <param name="key"></param>
    /// <returns>Localization</returns>
    public string GetLocalization(string key)
    {
        // A missing key returns the key itself, so absent translations show up as raw keys.
        string value = key;

        if (localizedText != null && localizedText.ContainsKey(key))
        {
            value = localizedText[key];
        }

        return value;
    }

    /// <summary>
    /// Return a localized version of text with arguments, if it doesn't exist return the given text as it is.
    /// </summary>
    /// <param name="key"></param>
    /// <param name="args"></param>
    /// <returns>Localization</returns>
    public string GetLocalization(string key, params object[] args)
    {
        // string.Format throws if the translation has placeholders beyond the supplied args.
        return string.Format(GetLocalization(key), args);
    }

    public void ChangeLanguge(Language language)
    {
        // Any language value other than en loads Finnish; selectedLanguage still keeps the value
        // passed in.
        string newLanguage = "fi";
        if (language == Language.en)
            newLanguage = "en";
        selectedLanguage = language;
        LoadLocalizedText(newLanguage);
        // Raised after loading so listeners read the new dictionary.
        OnUpdateLocalizationTexts?.Invoke();
    }
}
