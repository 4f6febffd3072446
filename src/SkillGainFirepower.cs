// Percent perk: more shell damage per level.
public class SkillGainFirepower : SkillTest { }
