using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The player's skill points, kept in ObscuredPrefs like the money; a missing key reads as 0.
/// </summary>
public class SkillSystemPointsCollector : MonoBehaviour
{
    private const string SAVE_STRING = "SkillPoints";

    public ObscuredInt SkillPoints
    {
        get
        {
            if (ObscuredPrefs.HasKey(SAVE_STRING))
            {
                return ObscuredPrefs.GetInt(SAVE_STRING);
            }
            return 0;
        }
        set
        {
            ObscuredPrefs.SetInt(SAVE_STRING, value);
        }
    }
}
