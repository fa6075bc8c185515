/// <summary>
/// The skill of each ball skin, in BALL_SKINS order: the equipped skin's number is cast to it.
/// </summary>
public enum BallSkillType
{
    Normal,             //DEFAULT
    Freeze,             //ICE
    Missile,            //WATERMELON
    Sword,              //EARTH
    Whirlwind,          //WOOL
    MultipleTornado,    //FOOTBALL
    Thorns,             //SPIKED
    Executioner,        //DICE
    Avoidance,          //ZUMA
    Ice,                //LOLLY
    BlackHole,          //STITCHED
    Venom,              //PACMAN
    Trail,              //DRAGONBALL
    Tornado,            //RUM
    Dizziness,          //POKEBALL
    Thunderbolt,        //DRONE
    Police,             //BOMB
    Liveness,           //NUT
    Aggression,         //HEDGEHOG
    MultipleBallTornado,//HARO
    Gravitation         //BB8
}
