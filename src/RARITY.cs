public enum RARITY
{
    DEFAULT,     //默认
    ORDINARY,    //普通,绿色
    EXCELLENT,   //优秀,蓝色
    RARE,        //稀有,紫色
    LEGEND,      //传说,金色
}
