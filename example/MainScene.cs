using UnityEngine;

/// <summary>The game's site. Until it is built, an empty scene stands at build index 1.</summary>
public static class MainScene
{
    public static void Create()
    {
    }
}
