/*
 * Three moods that other code can pick between by value.
 */
using UnityEngine;

public enum Mood
{
    Normal,
    Excited,
    Disappointed
}
