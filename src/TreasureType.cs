/// <summary>
/// Treasure skills with fixed values that do not match SkillType: casting Sword (0) gives
/// Skill_Boom.
/// </summary>
public enum TreasureType
{
    Sword=0,
    Freeze=1,
    Invincible=2,
    Missile=3,
    IceRain=4,
    Boom=5,
  
 
}
