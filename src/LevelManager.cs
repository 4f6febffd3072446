using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The menu's level data: the worlds and the survival levels listed by SurvivalLevelsPanel.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public List<World> Worlds = new List<World>();
    public List<SurvivalLevel> SurvivalLevels = new List<SurvivalLevel>();

    /// <summary>
    /// There is no world choice, so the first world is the selected one; null when there is none.
    /// </summary>
    public World GetSelectedWorld()
    {
        return Worlds.Count > 0 ? Worlds[0] : null;
    }
}

[System.Serializable]
public class World
{
    public string Name;
}

/// <summary>
/// A survival level: locked until PlayerPrefs holds RequaredLevelForUnlock (empty means always
/// open); RecordHashId is the ObscuredPrefs key of its record, the SurvivalRecorsString of the
/// scene SceneName.
/// </summary>
[System.Serializable]
public class SurvivalLevel
{
    public string RequaredLevelForUnlock = "";
    public string MenuTextName;
    public Color SurvivalColor = Color.white;
    public Sprite Icon;
    public string RecordHashId;
    public string SceneName;
}
