/*
 * Shows the application version in the Text on the same object at start.
 */
using UnityEngine;
using UnityEngine.UI;

public class versionNumber : MonoBehaviour
{
    private Text text;

    private void Start()
    {
        text = GetComponent<Text>();
        text.text = Application.version;
    }
}
