/// <summary>
/// Six skills numbered 0 to 5; this order differs from TreasureType's explicit values.
/// </summary>
public enum SkillType{
	Skill_Boom,
	Skill_IceRain,
	Skill_Sword,
	Skill_Invincible,
	Skill_Freeze,
	Skill_Missile,

}
