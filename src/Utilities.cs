using UnityEngine;

/// <summary>
/// Small helpers shared by the scenes.
/// </summary>
public static class Utilities
{
    public static void UnloadResources()
    {
        Resources.UnloadUnusedAssets();
    }
}
