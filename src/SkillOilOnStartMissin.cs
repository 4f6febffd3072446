/*
 * Builds the tooltip for a skill whose amount is the MoneyOnStart field times its level, as a
 * yellow whole number after the localized description. A locked skill shows the level-1 amount. An
 * unlocked one shows its current amount and, below level 5, the next level's amount under a grey
 * heading.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;

public class SkillOilOnStartMissin : SkillBase
{
    public SkillOilOnStartMissin()
    {
        // Sets a default of 25, which a serialized prefab value overrides.
        MoneyOnStart = 25;
    }

    public ObscuredInt MoneyOnStart;

    string GetLocalizationBylevel(int level)
    {
        string description = Description;
        // Example: level 4 gives 25 × 4 = 100.
        description += " <color=yellow>" + GetOilByLevel(level).ToString() + "</color>";
        return description;
    }

    public override string GetLocalizedDescription()
    {
        var level = 0;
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

    public int GetOilByLevel(int level)
    {
        // The MoneyOnStart field is the per-level amount here as well.
        return MoneyOnStart * level;
    }
}
