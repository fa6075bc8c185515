public enum CAMERA_ORIENTATION
{
    HORIZONTAL, //横的,玩游戏时
    VERTICAL    //竖的,在主界面上时
}
