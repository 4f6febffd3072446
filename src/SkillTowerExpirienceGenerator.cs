/*
 * Builds the tooltip for a skill whose amount is ExpiriencesGenerator times its level. The amount
 * is shown as a yellow whole number after the localized description. A locked skill shows the
 * level-1 amount. An unlocked one shows its current amount and, below level 5, the next level's
 * amount.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using I2.Loc;

public class SkillTowerExpirienceGenerator : SkillBase
{
	/// <summary>
	/// Sets the default of 2, which a serialized prefab value can replace.
	/// </summary>
	public SkillTowerExpirienceGenerator()
	{
		ExpiriencesGenerator = 2;
	}

	public ObscuredInt ExpiriencesGenerator;

	string GetLocalizationBylevel(int level)
	{
		string description = Description;
		// Example: with ExpiriencesGenerator 2, level 4 shows 8.
		description += " <color=yellow>" + GetExpiriencesByLevel(level).ToString() + "</color>";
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

	public int GetExpiriencesByLevel(int level)
	{
		return ExpiriencesGenerator * level;
	}
}
