using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Single-instance speech bubble that types a message in, holds it, then erases it. ShowMessage
/// stops any running message and starts MessageCoroutine. The coroutine clears the text, shows the
/// bubble and waits _appearDisappearTime. It then adds one character every 0.05 s, so 20 characters
/// take 1 s, and holds for `time` seconds. Finally it removes one character per frame from the end,
/// waits again and hides the bubble.
/// </summary>
public class SpeechBubbleSystem : MonoBehaviour
{
    private static SpeechBubbleSystem _instance;
    public static SpeechBubbleSystem Instance { get => _instance; }

    [SerializeField] private float _appearDisappearTime;
    [SerializeField] private GameObject _speechBubble;
    [SerializeField] private Text _text;
    [SerializeField] private RectTransform _tv, _rthv;

    private bool _isVisible;

    private void Awake()
    {
        if(_instance == null)
        {
            _instance = this;
        }
        else
        {
            // Destroy(this) removes only this duplicate component and leaves its GameObject in
            // place.
            Destroy(this);
        }
    }

    public void ShowMessage(string message, float time = 3f)
    {
        // A new message cuts off the current one mid-animation; the coroutine clears the text
        // first.
        StopAllCoroutines();
        StartCoroutine(MessageCoroutine(message, time));
    }

    private string _parsedText = "";
    IEnumerator MessageCoroutine(string message, float time)
    {
        _parsedText = ""; _text.text = _parsedText;
        _speechBubble.SetActive(true);
        yield return new WaitForSeconds(_appearDisappearTime);
        for(int i = 0; i < message.Length; i++)
        {
            // Inserting at index i equals appending, since the text is exactly i characters long
            // here.
            _parsedText = _parsedText.Insert(i, message[i].ToString());
            _text.text = _parsedText;
            yield return new WaitForSeconds(0.05f);
        }
        yield return new WaitForSeconds(time);
        for(int i = 0; i < message.Length; i++)
        {
            // Remove(n) keeps the first n characters, so "abc" becomes "ab", then "a", then "".
            _parsedText = _parsedText.Remove(message.Length - 1 - i);
            _text.text = _parsedText;
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(_appearDisappearTime);
        _speechBubble.SetActive(false);
    }
}
