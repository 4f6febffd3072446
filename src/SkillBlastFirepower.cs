// Percent perk: a wider blast per level.
public class SkillBlastFirepower : SkillTest { }
