/*
 * Dialogue asset: an ordered array of entries, each with a speaker, mood, swap flag and a key
 * whose Dialogue getter returns localized text.
 */
using UnityEngine;

[System.Serializable]
public struct DialogueInfo
{
    public Character character;
    public Mood mood;
    [SerializeField]
    private string dialogue;

    public string Dialogue { get { return LocalizationManager.Instance.GetLocalization(dialogue); } set { dialogue = value; } }

    public bool swapCharacter;
}

[CreateAssetMenu(fileName = "Dialogue", menuName = "Dialogue/Create Dialogue", order = 1)]
public class Dialogue : ScriptableObject
{
    public DialogueInfo[] Entries;

    public bool _showScoreScreenAfter;
}
