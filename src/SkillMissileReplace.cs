/*
 * Builds the tooltip for a skill whose chance is Factor times its level. The chance is converted
 * to a whole percentage and appended in yellow after the localized description. A locked skill
 * shows level 1. An unlocked skill shows its current level and, while below 5, the next level as
 * well.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;

public class SkillMissileReplace : SkillBase
{
    /// <summary>
    /// The chance added per level, where 0.1 adds ten percentage points.
    /// </summary>
    public ObscuredFloat Factor = 0.1f;



    string GetLocalizationBylevel(int level)
    {
        string description = Description;
        // Rounded, so float noise a little above a whole percent does not show one point higher.
        description += " <color=yellow>" + Mathf.Round(GetChance(level) * 100).ToString() + "%</color>";
        return description;
    }

    public override string GetLocalizedDescription()
    {
        int level = 0;
        string description = string.Empty;
        if (!Unlocked)
        {
            level = GetNextLevel();
            description = GetLocalizationBylevel(level);
        }
        else
        {
            level = Level;

            description = GetLocalizationBylevel(level);
            // No preview is added at level 5.
            if (Level != 5)
            {
                description += GetNewLine(2) + GetLocalizedNewLevel() + ":" + GetNewLine(2) + GetLocalizationBylevel(GetNextLevel());
            }
        }
        return description;
    }

    /// <summary>
    /// Example: level 2 gives 0.2, which the description shows as 20%.
    /// </summary>
    public float GetChance(float level)
    {
        return Factor * level;
    }
}
