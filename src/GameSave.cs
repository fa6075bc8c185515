using System.Collections.Generic;
using UnityEngine;

public class GameSave : Singleton<GameSave>
{

    /// <summary>
    /// 用户名
    /// </summary>
    [Tooltip("用户名")]
    public string userName;
    /// <summary>
    /// 最高记录
    /// </summary>
    [Tooltip("最高分")]
    public int highScore;
    /// <summary>
    /// 玩家已经解锁的头像
    /// </summary>
    [Tooltip("已解锁头像")]
    public List<int> unlockHeadIcon;

    /// <summary>
    /// 动物 击杀数量
    /// </summary>
    [Tooltip("怪物击杀数量")]
    public int[] animalsKillCount;

    /// <summary>
    /// 是否在线 
    /// 在线状态：可以读取 加载Json数据
    /// 离线状态：读取PlayPrefc存储
    /// </summary>
    [Tooltip("是否在线")]
    public bool isOnline;
    /// <summary>
    /// 是否已经注册账号
    /// </summary>
    [Tooltip("是否注册")]
    public int isRegistered;
    /// <summary>
    /// 头像 索引
    /// </summary>
    [Tooltip("头像")]
    public int userIcon;
    /// <summary>
    /// 声音开关
    /// </summary>
    [Tooltip("音效")]
    public int sound;
    /// <summary>
    /// 音乐开关
    /// </summary>
    [Tooltip("音乐")]
    public int music;
    /// <summary>
    /// 按钮操作模式（摇杆跟随 / 方向键操作）
    /// </summary>
    [Tooltip("操控方式")]
    public int inputMode;
    /// <summary>
    /// 是否修改Dpi
    /// </summary>
    [Tooltip("修改Dpi")]
    public bool changeDpi;
    /// <summary>
    /// 需要加载的场景
    /// </summary>
    [Tooltip("加载关卡")]
    public string loadScene;
    [Tooltip("震动")]
    public int shake;
    [Tooltip("金币")]
    public int gold;
    /// <summary>
    /// 钻石
    /// </summary>
    [Tooltip("钻石")]
    public int diamonds;
    /// <summary>
    /// 免费宝箱进度
    /// </summary>
    [Tooltip("免费宝箱进度")]
    public int freeChestCurrentScore;
    /// <summary>
    /// 获取免费金币宝箱的时间
    /// </summary>
    [Tooltip("免费金币宝箱获取时间")]
    public string freeGoldChestTimer;
    /// <summary>
    /// 免费钻石宝箱的时间
    /// </summary>
    [Tooltip("免费钻石宝箱获取时间")]
    public string freeDiamondChestTimer;
    /// <summary>
    /// 分数宝箱的当前波次数
    /// </summary>
    [Tooltip("免费分数宝箱当前波数")]
    public int freeScoreChestWaveNb;

    /// <summary>
    /// 获取免费钻石的倒计时
    /// </summary>
    [Tooltip("看广告领免费钻石时间")]
    public string freeDiamondsTimer;
    /// <summary>
    /// 点击看广告的次数统计
    /// </summary>
    [Tooltip("看广告次数")]
    public int freeDiamondsNumber;
    
    /// <summary>
    /// 购买钻石次数
    /// </summary>
    [Tooltip("购买钻石次数")]
    public int[] buyDiamondsCount;

    /// <summary>
    /// 战斗前道具
    /// </summary>
    [Tooltip("战斗前道具")]
    public int[] itemsPurchase;

    /// <summary>
    /// 技能级别 0为未解锁
    /// </summary>
    [Tooltip("技能级别 (0-未解锁)")]
    public int[] skillsLevel;

    /// <summary>
    /// 正在使用的动物皮肤
    /// </summary>
    [Tooltip("正在用的动物皮肤")]
    public int animalSkinEquipped;
    /// <summary>
    /// 动物皮肤状态 0-未解锁 1-解锁
    /// </summary>
    [Tooltip("动物皮肤状态 (0-未解锁)")]
    public int[] animalSkinUnlocked;

    /// <summary>
    /// 正在使用的雪球皮肤
    /// </summary>
    [Tooltip("正在用的雪球皮肤")]
    public int ballSkinEquipped;
    /// <summary>
    /// 雪球皮肤状态 0-未解锁 1-解锁
    /// </summary>
    [Tooltip("雪球皮肤状态 (0-未解锁)")]
    public int[] ballSkinUnlocked;

    /// <summary>
    /// 碎片数量
    /// </summary>
    [Tooltip("碎片数量")]
    public int[] shardsNumber;
    /// <summary>
    /// 碎片状态（0-可获得 / 1-已满了）
    /// </summary>
    [Tooltip("碎片状态（0-可获得 / 1-已满了）")]
    public int[] shardsState;

    /// <summary>
    /// 任务进度
    /// </summary>
    [Tooltip("任务进度")]
    public int[] questProgress;
    /// <summary>
    /// 任务状态
    /// </summary>
    [Tooltip("任务状态")]
    public int[] questState;


    /// <summary>
    /// VIP等级
    /// </summary>
    [Tooltip("VIP等级")]
    public int VIPLevel;

    /// <summary>
    /// VIP累计的钻石数量
    /// </summary>
    [Tooltip("VIP累计的钻石数量")]
    public int VIPDiamonds;

    /// <summary>
    /// vip已经获得奖励但是没有领取
    /// </summary>
    [Tooltip("VIP已经获得奖励但没有领取")]
    public int[] VIPHadReward;


}
