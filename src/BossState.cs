public enum BossState{
     Normal,
     Attack,    //攻击
     BeenAttack,//被打中了
     Skill,     //大招时间
     Died,      //boss死亡
     Freeze,    //被冻住
     Falldown,  //技能坠落
     BlackHoleFly,//黑洞被吸
     BlackHoleInset,//黑洞被吸进去
     Dizziness,     //晕眩
     Thunder//雷电
}
