/*
 * Lists the two characters that other code can refer to by value.
 */
using UnityEngine;

public enum Character
{
    RoosaRuuti,
    TopiTerasvilla
}
