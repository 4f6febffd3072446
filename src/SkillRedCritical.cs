/*
 * Builds the tooltip for a skill whose chance is CriticalFactor times its level. That value is
 * already in percent, so it is shown unscaled with a "%" inside the yellow tag. A locked skill
 * previews level 1. An unlocked one shows its current level and, below level 5, the next level.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;

public class SkillRedCritical : SkillBase
{
    /// <summary>
    /// Given in percentage points, unlike the fraction-based skills, so it is never multiplied by
    /// 100.
    /// </summary>
    public ObscuredFloat CriticalFactor = 10f;

    

    string GetLocalizationBylevel(int level)
    {
        string description = Description;
        // Example: level 3 gives 10 × 3 = 30, shown as "30%".
        description += " <color=yellow>" + GetChance(level).ToString() + "%</color>";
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
            if (Level != 5)
            {
                description += GetNewLine(2) + GetLocalizedNewLevel() + ":" + GetNewLine(2) + GetLocalizationBylevel(GetNextLevel());
            }
        }
        return description;
    }

    public float GetChance(float level)
    {
        return CriticalFactor * level;
    }
}
