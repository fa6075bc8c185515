public enum AudioSourceVolumeChangeType
{
    /// <summary>
    /// 改变背景音乐
    /// </summary>
    BGM,
    /// <summary>
    /// 游戏开始前音量变化
    /// </summary>
    GameStartShowChaos,
    /// <summary>
    /// 游戏结束的背景音乐
    /// </summary>
    GameStartShowBGM,

    /// <summary>
    /// 鸟的声音
    /// </summary>
    BirdSound,
}
