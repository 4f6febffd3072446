using UnityEngine;

/// <summary>
/// A survival level entry; a click loads the level's scene when it is unlocked.
/// </summary>
public class LevelSurvivalButton : LevelButton
{
    public SurvivalLevel Level;

    public void OnClick()
    {
        if (!IsUnlocked)
        {
            Debug.Log("Level is locked: " + Level.SceneName);
            return;
        }
        Application.LoadLevel(Level.SceneName);
    }
}
