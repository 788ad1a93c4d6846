/*
 * Languages the game can switch between; GameIntroVideo maps fi to the Finnish clip.
 */
using UnityEngine;

public enum Language
{
    fi,
    en
}
