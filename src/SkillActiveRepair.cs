// Percent perk: a stronger active repair per level.
public class SkillActiveRepair : SkillTest { }
