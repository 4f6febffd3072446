/*
 * Builds the tooltip for a skill whose chance is CriticalFactor times its level, shown as a
 * rounded percentage after the localized description. The percent sign sits inside the yellow tag.
 * A locked skill previews level 1. An unlocked one shows its current level and, below level 5, the
 * next level's chance.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;

public class SkillLaserStun : SkillBase
{
    /// <summary>
    /// The per-level fraction, where 0.1 means ten percentage points for each level.
    /// </summary>
    public ObscuredFloat CriticalFactor = 0.1f;



    string GetLocalizationBylevel(int level)
    {
        string description = Description;
        // Rounded, so float noise such as 0.1 × 3 × 100 a little above 30 still shows as 30.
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
            // Level 5 gets no next-level section.
            if (Level != 5)
            {
                description += GetNewLine(2) + GetLocalizedNewLevel() + ":" + GetNewLine(2) + GetLocalizationBylevel(GetNextLevel());
            }
        }
        return description;
    }

    /// <summary>
    /// The int level is widened to float. Example: level 5 gives 0.5, which is displayed as 50%.
    /// </summary>
    public float GetChance(float level)
    {
        return CriticalFactor * level;
    }
}
