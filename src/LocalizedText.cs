using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This class:
/// - Put this component to UI text object, give text id
/// - LocalizedText collects the text dynamically from LocalizationManager
/// </summary>

public class LocalizedText : MonoBehaviour
{
    [SerializeField] private string key = "";
    [SerializeField] private TextTransformType transformType = TextTransformType.Normal;

    public string Key
    {
        get => key;
        set => key = value;
    }

    public TextTransformType TransformType { get => transformType; set => transformType = value; }

    private void OnEnable()
    {
        // Text is set on enable as well, because language changes made while disabled raise no
        // event for this component.
        SetText();
        LocalizationManager.OnUpdateLocalizationTexts += SetText;
    }

    private void OnDisable()
    {
        LocalizationManager.OnUpdateLocalizationTexts -= SetText;
    }

    /// <summary>
    /// Gets localization file translated version of text
    /// </summary>
    public string Localization
    {
        get
        {
            // An empty key gives an empty string, and SetText then leaves the Text component as it
            // was.
            string localizedText = key != "" ? LocalizationManager.Instance.GetLocalization(key) : "";
            // Check transform type
            if (localizedText != "")
            {
                switch (transformType)
                {
                    case TextTransformType.Uppercase:
                        localizedText = localizedText.ToUpper();
                        break;
                    case TextTransformType.Lowercase:
                        localizedText = localizedText.ToLower();
                        break;
                    case TextTransformType.Capitalize:
                        // Only the first character is uppercased; the rest is kept unchanged.
                        localizedText = localizedText.Substring(0, 1).ToUpper() + localizedText.Substring(1);
                        break;
                }
            }
            return localizedText;
        }
    }

    /// <summary>
    /// Sets text for component
    /// </summary>
    public void SetText()
    {
        string localizedText = this.Localization;
        if (localizedText != "")
        {
            // Requires a UI Text on the same GameObject.
            var textComponent = GetComponent<Text>();
            textComponent.text = localizedText;
        }
    }
}
