// Percent perk: less damage taken per level.
public class SkillArmor : SkillTest { }
