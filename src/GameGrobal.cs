/*
 * Holds game-wide settings as static fields and builds the download paths for skin asset bundles.
 * Most values are fixed defaults. The sword, ice rain, missile, boom, invincible and freeze
 * entries in the duration and cost groups start at 0 and are overwritten by GameData's Awake from
 * saved skill levels. URL is resolved through NetWriter.Redirect when the class is first used, and
 * the bundle paths append Data.main values to it.
 */
using UnityEngine;
/// <summary>
/// 关于游戏的参数都存在这里,方便统一管理
/// </summary>
public class GameGrobal {
	public  static string  gameVersion       = "1.0";
	/// <summary>
	/// This is evaluated once in the static initializer, and every later read reuses the stored
	/// string.
	/// </summary>
	public static string URL = NetWriter.Redirect("http://updates.example:8091/update/BUNDLES/SnowBall/");

    /// <summary>
    /// When set, isGuide forces non-boss enemy speed to "5" in GameEnemy and turns off item refresh
    /// when a GameItemPoint starts.
    /// </summary>
    public static bool isGuide = false;
	public static bool guideReward = false;

	public static int freeDiamondsBossLimit = 3;
	public static int freeDiamondsBossValue = 10;

    //技能持续时间
	public static float swordTime           = 0f;
	public static float invincibleTime      = 0f;
	public static float freezeTime          = 0f;
	public static float boomTime            = 0f;
	/// <summary>
	/// These two counts are floats because GameData fills them from the skill durations table.
	/// </summary>
	public static float iceCubeCreateNb     = 0;
	public static float missileCreateNb     = 0;
	public static float tornadoTime         = 5;
	public static float multipleTornadoTime = 10;
	public static float multipleTornadoCreateNb = 5;
	public static float blackHoleTime       = 5;
	public static float trailTime           = 10;
	public static float dizziTime           = 3;
	public static float thunderDisperseNb   = 3;
	public static float rejectionTime       = 5;
	public static int virusDisperseNb       = 5;
	public static int randomKillMaxiUseTimes = 3;
	public static int thornCreateNb         = 32;
	public static float iceBulletTime       = 100;
	public static int polickKillNb          = 45;


    //技能每次消耗的金币数量
	public static int swordCost             = 0;
	public static int iceRainCost           = 0;
	public static int missileCost           = 0;
	public static int boomCost              = 0;
	public static int invincibleCost        = 0;
	public static int freezeCost            = 0;
	public static int beenAttackAOECost     = 50;
	public static int tornadoCost           = 0;
	public static int multipleTornadoCost   = 10;
	public static int blackHoleCost         = 0;
	public static int trailCost             = 0;
	public static int dizziCost             = 10;
	public static int thunderCost           = 10;
	public static int rejectionCost         = 10;
	public static int virusCost             = 10;
	public static int randomKillCost        = 10;
	public static int thornCost             = 10;
	public static int iceBulletCost         = 10;
	public static int policeCost            = 10;
	public static int frozonCost            = 10;
	public static int dashCost              = 10;



    //技能之间的时间间隔
	public static float createSkillInterval = 5f;

	/// <summary>
	/// These are the seconds a GameItemPoint waits after pickup before refreshing: treasures use
	/// itemResetTime, coins coinResetTime and snowflakes flakeResetTime.
	/// </summary>
	public static float itemResetTime       = 30f;
	public static float coinResetTime       = 25f;
	public static float flakeResetTime      = 70f;
	public static int   thunderDisperseTimes = 3;
	public static int   virusExplosionTime   = 3;

	public static float animalScorePoint    = 10; // 击杀一只动物获得的分数
	public static float bossBonusScoreRatio = 0.3f; // boss击杀成功之后奖励的分数比例
	public static int   timeScoreRatio      = 10; // 1秒等于的分数

	//点击屏幕时，停止寻找敌人时间
	public static float startWaitTime    = 0.3f;
	public static float waitTimes      = 0.7f;
	//宝箱起始时间
	public static long freeGoldChestTime = 21599;
	//43200 s = 12h  82799 23h
	public static long freeDiamChestTime = 82799;


	public static int[] scoreChestPercentages = {60, 80, 100};
	public static int scoreChestWaveNb = 10;

	/// <summary>
	/// This is the wait between consecutive spawns in GameEnemy's spawn coroutine, so an unpaused
	/// batch of 10 enemies takes about 0.3 seconds.
	/// </summary>
	public static float deltaTime = 0.03f;

	
	public static string GetBundleRootURL()
	{
		// Every bundle path starts from URL, then Data.main.bundleData, then a slash. No separator
		// is inserted between URL and bundleData.
		return URL + Data.main.bundleData + "/";
	}

	public static string GetAnimalSkinsBundlesURL(int animalSkinId)
	{
		string bundleURL = GetBundleRootURL();
        bundleURL += "ANDRO/";
		// With bundleData "b" and skin name "fox", the path ends in "b/ANDRO/fox.txt". An id
		// outside animalSkinsNameList throws.
		bundleURL += Data.main.animalSkinsNameList[animalSkinId];
		return bundleURL + ".txt";
	}

	public static string GetBallSkinsBundlesURL(int ballSkinId)
	{
		string bundleURL = GetBundleRootURL();
        bundleURL +=  "ANDRO/";
       // Ball skins differ only by the "ball_" prefix, which gives an ending such as
       // "ANDRO/ball_red.txt".
       bundleURL = bundleURL +  "ball_" + Data.main.ballSkinsNameList[ballSkinId];
		return bundleURL + ".txt";
	}
}
