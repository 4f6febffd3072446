/// <summary>
/// A whole-number perk: the shells the active protection can shoot down, per level.
/// </summary>
public class SkillActiveProtection : SkillGoldGenerator
{
    public int GetAmmoCountByLevel(int level)
    {
        return GetGoldByLevel(level);
    }
}
