public enum SHARD_TYPE
{
    BALL,   //球
    ANIMAL, //动物
    SKILL   //技能
}
