using UnityEngine;

/// <summary>
/// Level buttons of the game screens.
/// </summary>
public class GameButtonEvents : MonoBehaviour
{
    /// <summary>
    /// Loads the next level in build order; on the last one it only logs.
    /// </summary>
    public void TryNext()
    {
        int next = Application.loadedLevel + 1;
        if (next < Application.levelCount)
        {
            Application.LoadLevel(next);
        }
        else
        {
            Debug.Log("No next level");
        }
    }
}
