public enum BALL_SKINS
{
    DEFAULT,    //默认
    ICE,        //融化的冰球
    WATERMELON, //西瓜球
    EARTH,      //地球
    WOOL,       //毛线球
    FOOTBALL,   //足球
    SPIKED,     //带刺的球
    DICE,       //骰子
    ZUMA,       //祖玛球
    LOLLY,      //棒棒糖
    STITCHED,   //缝合树脂球
    PACMAN,     //吃豆超人
    DRAGONBALL, //龙珠
    RUM,        //朗姆酒
    POKEBALL,   //精灵球
    DRONE,      //无人机
    BOMB,       //炸弹
    NUT,        //胡桃
    HEDGEHOG,   //刺猬
    HARO,       //圣诞龙
    BB8         //BB8
}
