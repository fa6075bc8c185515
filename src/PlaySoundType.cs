public enum PlaySoundType
{
    OpenChest,
    Popup,           //弹出音       
    UpgradeEquipment,//升级物品
    Button_Normal,    //按钮点击
    Button_Close,
    None,
}
