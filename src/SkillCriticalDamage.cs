// Percent perk: more critical hits per level.
public class SkillCriticalDamage : SkillTest { }
