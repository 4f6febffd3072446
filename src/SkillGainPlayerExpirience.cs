/*
 * Produces this skill's tooltip from its localized description, followed by Procent × level as a
 * percentage. A locked skill shows what level 1 would give. An unlocked skill shows its current
 * level and, unless it is at level 5, a grey next-level block computed with GetNextLevel.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;

public class SkillGainPlayerExpirience : SkillBase
{
    public ObscuredFloat Procent = 0.02f;

    string GetLocalizationBylevel(int level)
    {
        string description = Description;
        // Example: with Procent 0.02 and level 2, this appends 4 in yellow, then "%".
        description += " <color=yellow>" + (GetProcentByLevel(level) * 100).ToString() + "</color>%";
        return description;
    }

    public override string GetLocalizedDescription()
    {
        var level = 0;
        string description = string.Empty;
        // A locked skill sits at Level 0, which GetNextLevel turns into 1.
        if (!Unlocked)
        {
            level = GetNextLevel();
            description = GetLocalizationBylevel(level);
        }
        else
        {
            level = Level;

            description = GetLocalizationBylevel(level);
            // Level 5 has no next level to show.
            if (Level != 5)
            {
                description += GetNewLine(2) + GetLocalizedNewLevel() + ":" + GetNewLine(2) + GetLocalizationBylevel(GetNextLevel());
            }
        }
        return description;
    }

    public float GetProcentByLevel(int level)
    {
        return Procent * level;
    }
}
