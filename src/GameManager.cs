/*
 * Runs one play session of timed enemy waves: it loads and places the ball, builds each wave's
 * targets and spawn schedule from data tables, spawns enemy groups when they are due, counts kills
 * against the targets, drives a countdown shown on flip-digit boards, and turns leftover seconds
 * into score before the next wave. Control runs Awake → LoadResource → InitGame, which either
 * enters the step-by-step tutorial driven by NextGuide or builds the first wave with InitWave.
 * RoundComplete starts KillAllEnemy and TimeBonus; TimeBonus restarts the DoInvoke that calls
 * CreateNextWave, which calls InitWave again. Scene and ball time scales are kept in two
 * DoTimeEventQueue stacks and pushed out to registered DoTimeEvent objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine.UI;
using System;

public class GameManager : Singleton<GameManager> {
	/// <summary>
	/// One scheduled spawn: enemyNb enemies of enemyID, due when the seconds since _gameStartTime
	/// pass enemyCreateTime.
	/// </summary>
	[Serializable]
	public class GameRoundInfo{
		public int enemyID;
		public int enemyNb;
		public float enemyCreateTime;
	}

	[Serializable]
	public class GameWaveTargetInfo{
		public WaveTarget targetItem;
		public string id;
		public int targetNeedNb;
		public int targetCurrentNb;
		public bool questComplete;
		public bool hasQuest;
	}

	[Serializable]
	public class GameWaveInfo{
		public List<GameWaveTargetInfo> targetInfos = new List<GameWaveTargetInfo>();
		public List<GameRoundInfo> roundInfos = new List<GameRoundInfo>();
	}

	public LoadResourceType loadResourceType;
	public int maxiGameRound;
	public CreateNextRoundType nextRoundType;
	public Transform timeToScoreFlyPosition;
	public int roundNeedDestroyNb;
	public Transform timerTipPanel;
	public Transform bossCreatePosition;
	public Transform ballPosition;
	public GameWaveInfo waveInfo;
	public RoundInfoDictionary enemyRoundInfo;
	public Xray xRay;
	/// <summary>
	/// Before InitWave it is the index into Data.roundInfos; InitWave then increments it, so
	/// afterwards it equals the number of waves built so far.
	/// </summary>
	public int currentGameRound = 1;
	/// <summary>
	/// Whole seconds of currentTime at the moment the countdown started; used seconds are measured
	/// from here.
	/// </summary>
	private int _clockStart;
	private int _remainTime;
	/// <summary>
	/// Wave number whose round tip was last shown; starts at -1 so the first spawn always shows a
	/// tip.
	/// </summary>
	private int _lastWaveNb;
	/// <summary>
	/// Next entry of waveInfo.roundInfos that CreateRound will spawn.
	/// </summary>
	private int _createCurrentRoundIndex;
	/// <summary>
	/// Total bonus score for the seconds left, which TimeBonus pays out in steps.
	/// </summary>
	private int _timeBonus;
	/// <summary>
	/// Kills per enemy type, indexed by the enemy id parsed as an int; InitGame sizes it to
	/// Data.enemyInfos.
	/// </summary>
	public List<int> killCount = new List<int>();
	public List<GameItemPoint> itemPointList = new List<GameItemPoint> ();
	private RectTransform _barMarkRectTransform;
	private Text barText;
	private bool _timerEnabled;
	/// <summary>
	/// Makes the target panel, countdown start and skill cooling happen only on the first spawn of
	/// a wave.
	/// </summary>
	private bool _createTargetInfo;
	/// <summary>
	/// Set once per target entry in InitWave, so the last entry of a wave decides whether it is a
	/// boss wave.
	/// </summary>
	private bool _isBossWave;
	private bool _questComplete;
	public List<DoTimeEvent> timeEvent = new List<DoTimeEvent>();
	public List<DoTimeEvent> ballTimeEvent = new List<DoTimeEvent>();
	private float _lastRecordTime;
	/// <summary>
	/// Time.time at InitGame; every enemyCreateTime is relative to it.
	/// </summary>
	private float _gameStartTime;
	/// <summary>
	/// Seconds used by the waves already completed, added in RoundComplete.
	/// </summary>
	private float _gameTime;
	private int _specailNameIndex;
	private int _roundTime = 70;
	/// <summary>
	/// The four characters currently on the boards; SetTimeBoard compares against it so only
	/// changed digits flip.
	/// </summary>
	private string lastTimeStr = "0000";
	private bool isPause;
	/// <summary>
	/// Countdown clock that advances only while the timer is enabled, scaled by both fbTimeScale
	/// and Time.timeScale, so slow motion also slows the countdown.
	/// </summary>
	private float currentTime;
	private bool _questStart;
	public Projector ballProjector;
	[HideInInspector]
	public int maxiEnemyNb = 40;

	/// <summary>
	/// One board per character of the MMSS string; SetTimeBoard indexes them by position, so four
	/// are needed.
	/// </summary>
	public ScoreBoard[] scoreBoards;

	private DoInvoke createNextWaveInvoke;

	/// <summary>
	/// Current scene scale read back from timeEventQueue after each push or pop.
	/// </summary>
	public float fbTimeScale = 1;
	public float ballTimeScale = 1;
	public DoTimeEventQueue timeEventQueue;
	public DoTimeEventQueue ballTimeEventQueue;
	[HideInInspector]
	public bool isReviveTime;

	public cn.sharesdk.unity3d.ShareSDK ssdk;
	public GameObject ballInvincibleParticle;
	public bool startShowOver;
	public bool bossShowNameUIClose;

	public BallInformation ballInformation{
		get;
		set;
	}

	/// <summary>
	/// The stored int is 0 for a first-time player and the setter writes 0 for true and 1 for
	/// false. When online, any positive animalsKillCount entry clears the flag and writes false
	/// back to PlayerPrefs.
	/// </summary>
	public bool isFirstTimePlayGame{
		get{
            var first = PlayerPrefs.GetInt("FirstTimeBattle", 0).Equals(0);
            if (first && Singleton<GameSave>.main.isOnline)
            {
                for (int i = 0; i < Singleton<GameSave>.main.animalsKillCount.Length; i++)
                {
                    if (Singleton<GameSave>.main.animalsKillCount[i] > 0)
                    {
                        first = false;
                        isFirstTimePlayGame = false;
                        break;
                    }
                }
            }
            return first;
		}
		set{
			PlayerPrefs.SetInt("FirstTimeBattle",value == true ? 0 : 1);
		}
	}

	/// <summary>
	/// Starts the BGM volume change, the loading coroutine and registers the share callback; the
	/// coroutine is started by name.
	/// </summary>
	void Awake(){
		Singleton<SoundManager>.main.SoundVolumeLerp(AudioSourceVolumeChangeType.BGM,Singleton<SoundManager>.main.bgmAudioSource,0,0.5f);

		StartCoroutine("LoadResource");

		ssdk.shareHandler = ShareResultHandler;
	}

	/// <summary>
	/// Spawns pickups at the item points, which InitGame (or tutorial step 2) must have collected
	/// first.
	/// </summary>
	public void StartLoadGameResource(){
		StartCoroutine("CreateItem");
	}

	/// <summary>
	/// Both branches build the same scene and differ only in where the ball prefab comes from: an
	/// asset bundle loaded by Data, or a Resources path named after the equipped skin enum member.
	/// Another loadResourceType value runs neither branch, so InitGame is never reached. The enemy
	/// pool is fully initialised before InitGame builds the first wave.
	/// </summary>
	IEnumerator LoadResource(){
		if(loadResourceType.Equals(LoadResourceType.Bundle)){
            yield return StartCoroutine(Singleton<Data>.main.LoadBallSkinFromBundle((BALL_SKINS)Singleton<GameSave>.main.ballSkinEquipped));
			GameObject ball = Instantiate(Singleton<Data>.main.loadedBall,ballPosition.position,Quaternion.identity) as GameObject;
			// The start-show ball is copied from the live ball so it wears the same skin; its
			// scripts and Rigidbody are removed so it is only a display model, parented at zero
			// offset with a 270 degree Z roll and hidden.
			Singleton<GameStartShow>.main.startShowBall = Instantiate(ball,Singleton<GameStartShow>.main.startShowBallPosition.position,Quaternion.identity) as GameObject;
			Singleton<GameStartShow>.main.startShowBall.GetComponents<MonoBehaviour>().ToList().ForEach((value) => {
				Destroy(value);
			});
			Destroy(Singleton<GameStartShow>.main.startShowBall.GetComponent<Rigidbody>());
			Singleton<GameStartShow>.main.startShowBall.transform.SetParent(Singleton<GameStartShow>.main.startShowBallPosition);
			Singleton<GameStartShow>.main.startShowBall.transform.localPosition = Vector3.zero;
			Singleton<GameStartShow>.main.startShowBall.transform.localEulerAngles = new Vector3(0,0,270);
			Singleton<GameStartShow>.main.startShowBall.SetActive(false);

			// Waiting until the end of the frame lets the spawned ball finish setting up before
			// the camera, X-ray and ballInformation are pointed at it.
			yield return new WaitForEndOfFrame();
			Singleton<FollowBall>.main.target = ball.transform;
			xRay.ball = ball;
			ballInformation = ball.GetComponent<BallInformation>();
			ball.SetActive(false);
			ballProjector.gameObject.SetActive(false);

			yield return StartCoroutine(Singleton<GamePoolManager>.main.InitEnemyPool());

			InitGame();
		}else if(loadResourceType.Equals(LoadResourceType.Resources)){
			// Formatting the enum writes its member name, giving a path of the form
			// Skin/Ball/Ball_<SkinName>.
			string ballPath = string.Format("Skin/Ball/Ball_{0}",(BALL_SKINS)Singleton<GameSave>.main.ballSkinEquipped);
			GameObject ball = Instantiate(Resources.Load(ballPath),ballPosition.position,Quaternion.identity) as GameObject;
			Singleton<GameStartShow>.main.startShowBall = Instantiate(ball,Singleton<GameStartShow>.main.startShowBallPosition.position,Quaternion.identity) as GameObject;
			Singleton<GameStartShow>.main.startShowBall.GetComponents<MonoBehaviour>().ToList().ForEach((value) => {
				Destroy(value);
			});
			Destroy(Singleton<GameStartShow>.main.startShowBall.GetComponent<Rigidbody>());
			Singleton<GameStartShow>.main.startShowBall.transform.SetParent(Singleton<GameStartShow>.main.startShowBallPosition);
			Singleton<GameStartShow>.main.startShowBall.transform.localPosition = Vector3.zero;
			Singleton<GameStartShow>.main.startShowBall.transform.localEulerAngles = new Vector3(0,0,270);
			Singleton<GameStartShow>.main.startShowBall.SetActive(false);

			yield return new WaitForEndOfFrame();
			Singleton<FollowBall>.main.target = ball.transform;
			xRay.ball = ball;
			ballInformation = ball.GetComponent<BallInformation>();
			ball.SetActive(false);
			ballProjector.gameObject.SetActive(false);

			yield return StartCoroutine(Singleton<GamePoolManager>.main.InitEnemyPool());

			InitGame();
		}
	}

	public Transform randomItemPanel;

    /// <summary>
    /// The tutorial branch skips the start show, picks control type 0, freezes Time.timeScale at 0
    /// and sets _guideIndex to -1 so the first NextGuide call runs step 0; the exit button is
    /// disabled when guideReward is set. The normal branch resets per-session state, builds the
    /// wave timer and the first wave without enabling spawning.
    /// </summary>
    private void InitGame()
    {
        if (GameGrobal.isGuide)
        {
            Singleton<GameStartShow>.main.Skip();
            _guideFrame.SetActive(true);
            _guideText.text = Localization.Get("GUIDE2");
            Singleton<GameSetting>.main.SelectControlType(0);
            Singleton<GameSetting>.main.SetControlEnable(true);
            SetTimeScale(0f);
            _guideMask.SetActive(true);
            _guideArray[7].SetActive(true);
            _guideIndex = -1;
            _exitButton.interactable = !GameGrobal.guideReward;
        }
        else
        {
            lastTimeStr = "0000";
            isPause = false;
            isReviveTime = false;
            _questStart = false;
            currentTime = 0;
            killCount.Clear();
            for (int i = 0; i < Singleton<Data>.main.enemyInfos.Count; i++)
            {
                killCount.Add(0);
            }
            currentGameRound = 0;
            _lastWaveNb = -1;
            maxiGameRound = Singleton<Data>.main.roundInfos.Count;
            _gameStartTime = Time.time;
            Singleton<GameSceneUI>.main.ResetSocre();
            Singleton<GameSceneUI>.main.ResetCoin();
            // Collects the item points under randomItemPanel for CreateItem.
            itemPointList.AddRange(Helper.GetAllChildComponent<GameItemPoint>(randomItemPanel, false));
            // Calls CreateNextWave by name; TimeBonus restarts it after each completed wave. The
            // tutorial branch never creates it, which is why Pause skips it in tutorial mode.
            createNextWaveInvoke = new DoInvoke(this, "CreateNextWave", 8f, false, 1);
            timeEventQueue = new DoTimeEventQueue();
            InitWave(false);
        }
    }

	/// <summary>
	/// Visits one item point per GameGrobal.deltaTime; a point reached while paused is skipped, not
	/// retried, because the index still advances.
	/// </summary>
	IEnumerator CreateItem(){
		for(int i=0;i<itemPointList.Count;i++){
			if(!isPause){
				itemPointList[i].GenerateObject();
			}
			yield return new WaitForSeconds(GameGrobal.deltaTime);
		}
	}

	/// <summary>
	/// Picks this wave's row, chooses a round layout from its difficulty group, then sets the round
	/// time, targets and spawn schedule. timeCoefficient is "a;b": a scales round time, b scales
	/// spawn delays.
	/// </summary>
	private void InitWave(bool needCreate){
		bossShowNameUIClose = false;
		_createTargetInfo = false;
		_createCurrentRoundIndex = 0;
		enemyRoundInfo = Singleton<Data>.main.roundInfos[currentGameRound];

		string[] timecoefficient = enemyRoundInfo.info.timeCoefficient.Split(';');
		string[] roundGroup = Singleton<GameData>.main.enemyRoundDifficultyDictionary[enemyRoundInfo.info.difficulty].ToArray();
		int rgIndex = UnityEngine.Random.Range(0,roundGroup.Length);
		string roundID = roundGroup[rgIndex];

		// Random.Range with ints excludes the upper bound. In the first two waves a first-time
		// player always gets group entry 0 and others get any entry but 0; waves where
		// currentGameRound % 10 is 0 or 1 also exclude entry 0; other waves may pick any entry.
		if(currentGameRound == 0 || currentGameRound == 1){
			if(isFirstTimePlayGame){
				roundID = roundGroup[0];
			}else{
				roundID = roundGroup[UnityEngine.Random.Range(1,roundGroup.Length)];	
			}
		}else if(currentGameRound%10 == 0 || currentGameRound%10 == 1){
			roundID = roundGroup[UnityEngine.Random.Range(1,roundGroup.Length)];	
		}

		RoundDetailing roundDetailInfo = Singleton<GameData>.main.enemyRoundBase[roundID];

		// InvariantCulture keeps the decimal point parsing the same on every device locale.
		// Example: coefficient 1.2, roundTime 60 and roundTimeAdd 5 give floor(72) + 5 = 77
		// seconds.
		_roundTime = Mathf.FloorToInt(float.Parse(timecoefficient[0],System.Globalization.CultureInfo.InvariantCulture)*roundDetailInfo.roundTime) + (int)Singleton<BallBuff>.main.roundTimeAdd;
		// Shows the full round time on the boards before the countdown starts.
		SetTime(0);

		// Targets are "enemyId,count" pairs separated by ';'. Normal targets go to slot i, boss
		// targets to slot i + 3, and the boss slot item is initialised with the boss's maximum
		// blood instead of a count.
		string[] roundTarget = roundDetailInfo.roundTarget.Split(';');
		for(int i=0;i<roundTarget.Length;i++){
			string[] targetSplit = roundTarget[i].Split(',');
			_isBossWave = Singleton<GameData>.main.enemyBaseInfos[targetSplit[0]].isBoss;

			if(!_isBossWave){
				int targetNb = int.Parse(targetSplit[1]);
				waveInfo.targetInfos[i].id = targetSplit[0];
				waveInfo.targetInfos[i].targetNeedNb = targetNb;
				waveInfo.targetInfos[i].targetCurrentNb = 0;
				waveInfo.targetInfos[i].questComplete = false;
				waveInfo.targetInfos[i].hasQuest = true;
				((WaveTargetItem)waveInfo.targetInfos[i].targetItem).Init(((EnemyType)int.Parse(Singleton<GameData>.main.enemyBaseInfos[targetSplit[0]].id)).ToString(),targetNb);
			}else{
				waveInfo.targetInfos[i+3].id = targetSplit[0];
				waveInfo.targetInfos[i+3].targetNeedNb = int.Parse(targetSplit[1]);
				waveInfo.targetInfos[i+3].targetCurrentNb = 0;
				waveInfo.targetInfos[i+3].questComplete = false;
				waveInfo.targetInfos[i+3].hasQuest = true;
				((WaveTargetBoss)waveInfo.targetInfos[i+3].targetItem).Init(((EnemyType)int.Parse(Singleton<GameData>.main.enemyBaseInfos[targetSplit[0]].id)).ToString(),Singleton<GameData>.main.enemyBaseInfos[targetSplit[0]].maxiBlood);
			}
		}

		// A new list drops any schedule entries of the previous wave that never spawned.
		waveInfo.roundInfos = new List<GameRoundInfo>();
		string[] roundEnemy = roundDetailInfo.roundEnemyInfo.Split(';');
		for(int i=0;i<roundEnemy.Length;i++){
			string[] roundSplit = roundEnemy[i].Split(',');
			GameRoundInfo info = new GameRoundInfo();
			info.enemyID = int.Parse(roundSplit[0]);
			info.enemyNb = int.Parse(roundSplit[1]);
			// Entries are "enemyId,count,delay". Example: "3,5,10" with b = 0.5, 20 seconds after
			// game start, spawns five enemies of id 3 due at 25 seconds.
			info.enemyCreateTime = int.Parse(roundSplit[2])*float.Parse(timecoefficient[1],System.Globalization.CultureInfo.InvariantCulture) + Time.time - _gameStartTime;
			waveInfo.roundInfos.Add(info);
		}
					
		currentGameRound++;
		// Clears the complete flag so DestroyEnemy counts kills for the new wave.
		SetQuestComplete(false);
		// The first wave from InitGame passes false, so spawning is not enabled here for it.
		if(needCreate){
			Singleton<GameEnemy>.main.SetCreateEnabled(true,false);	
		}
	}

	void Update () {
		CountClock();
	}

	#region Timer
	public void SetTimerEnabld(bool enabled){
		_timerEnabled = enabled;
	}

	public void StartCountTime(){
        _questStart = true;
        _clockStart = Mathf.FloorToInt(currentTime);
        _lastRecordTime = currentTime;
		SetTimerEnabld(true);
	}

	/// <summary>
	/// Ticks when more than one second has passed since the last tick. Example: _clockStart 10,
	/// currentTime 45.3, _roundTime 70 gives 35 seconds used and 35 left; the used value is clamped
	/// to 0.._roundTime.
	/// </summary>
	private void CountClock(){
		if(_timerEnabled){
			currentTime += Time.deltaTime * fbTimeScale * Time.timeScale;
			if(currentTime - _lastRecordTime > 1){
				_lastRecordTime = currentTime;
				SetTime(Mathf.Clamp(Mathf.FloorToInt(currentTime) - _clockStart,0,_roundTime));
				SecondChange();
			}
		}
	}

	private void SetTime(int useTime){
        _remainTime = _roundTime - useTime;
		SetTimeBoard(GetTimeFormat(_remainTime,string.Empty));
	}

	/// <summary>
	/// Splits seconds into zero-padded minutes and seconds joined by split. Example: 125 gives
	/// "0205", or "02'05" with "'"; 100 minutes or more yield three minute digits.
	/// </summary>
	private string GetTimeFormat(int time,string split){
		int s = time%60;
		int m = (time-s)/60;
		string ms = m>=10?m.ToString():"0" + m.ToString();
		string ss = s>=10?s.ToString():"0" + s.ToString();
		return string.Format("{0}{2}{1}",ms,ss,split);
	}

	/// <summary>
	/// Flips only boards whose character differs from lastTimeStr. Example: "0205" after "0206"
	/// flips board 3 only.
	/// </summary>
	private void SetTimeBoard(string time){
		for(int i=0;i<time.Length;i++){
			if(time[i].Equals(lastTimeStr[i])){
				continue;
			}
			scoreBoards[i].TurnNumber(time[i].ToString());
		}
		lastTimeStr = time;
	}

	/// <summary>
	/// At zero seconds left the wave is lost through GameSceneUI.GameOver(false); from 5 down to 1
	/// a pooled "Timer Tip_N" effect is shown under timerTipPanel and despawned after 1.
	/// </summary>
	private void SecondChange(){
		if(_remainTime.Equals(0)){
			Singleton<GameSceneUI>.main.GameOver(false);
		}else if(_remainTime <= 5){
			Transform tip = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.UIEffectPool).Spawn(string.Format("Timer Tip_{0}",_remainTime.ToString()));
			Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.UIEffectPool).Despawn(tip,1);
			tip.SetParent(timerTipPanel);
			tip.localScale = Vector3.one;
			tip.localPosition = Vector3.zero;
		}
	}
	#endregion

	#region GamePlay
	/// <summary>
	/// Kills after the wave is complete, such as those from the KillAllEnemy clear-out, are not
	/// counted.
	/// </summary>
	public void DestroyEnemy(EnemyInfo baseInfo){
		if(IsQuestComplete()){
			return;
		}
		KillEnemy(baseInfo.id);
		CheckQuestComplete();
	}

	/// <summary>
	/// Does nothing in tutorial mode. An incomplete wave still checks whether the field is empty so
	/// the next group can be brought forward.
	/// </summary>
	private void CheckQuestComplete(){
		if(!GameGrobal.isGuide){
			if(QuestComplete()){
				RoundComplete();
			}else{
				CheckRoundComplete();
			}
		}
	}

	/// <summary>
	/// The complete flag is set before the clear-out so its kills are ignored, spawning and the
	/// timer stop, used seconds go into _gameTime, the current wave's target items are hidden, and
	/// TimeBonus pays out the remaining time before the next wave.
	/// </summary>
	private void RoundComplete(){
		Singleton<QuestsManager>.main.UpdateQuest(2,1);
		Singleton<GameSave>.main.freeScoreChestWaveNb++;
		_questStart = false;
		SetQuestComplete(true);
		KillCurrentAllEnemy(true);
		Singleton<BallSkillManager>.main.ResetCooling();
		SetTimerEnabld(false);

		// Example: 77 second round with 30 left adds 47.
		_gameTime += Mathf.CeilToInt(_roundTime - _remainTime);

		if(!_isBossWave){
			for(int i=0;i<3;i++){
				if(waveInfo.targetInfos[i].hasQuest){
					waveInfo.targetInfos[i].targetItem.Disapper();
					waveInfo.targetInfos[i].hasQuest = false;
				}
			}
		}else{
			for(int i=3;i<waveInfo.targetInfos.Count;i++){
				if(waveInfo.targetInfos[i].hasQuest){
					waveInfo.targetInfos[i].targetItem.Disapper();
					waveInfo.targetInfos[i].hasQuest = false;
				}
			}
		}

		_timeBonus = Singleton<ScoreManager>.main.TimeBonus(_remainTime);
		StartCoroutine("TimeBonus");
	}

	/// <summary>
	/// Eggs are destroyed from a copy of the list, and enemies are first frozen, then killed
	/// nearest to the ball first. The delay shrinks each kill: wait × (1 − waitTimes), so 0.2 with
	/// 0.1 gives 0.2, 0.18, 0.162. Enemies inside a black hole are left alone.
	/// </summary>
	IEnumerator KillAllEnemy(){
		Singleton<RejectionManager>.main.StopRejectionKill();

		yield return new WaitForSeconds(0.1f);

		List<Egg> eggListCopy = new List<Egg>();
		eggListCopy.AddRange(Singleton<GameData>.main.eggList);
		foreach(Egg egg in eggListCopy){
			egg.DestroyEgg();
		}
		Singleton<GameData>.main.eggList.Clear();
		List<GameObject> enemyListCopy = new List<GameObject>();
		enemyListCopy.AddRange(Singleton<GameData>.main.enemyList);
		float waitKillTime = GameGrobal.startWaitTime;
		for(int i = 0;i<enemyListCopy.Count;i++){
			EnemyInformation info = enemyListCopy[i].GetComponent<EnemyInformation>();
			if(info.ContainsState(NormalEnemyState.BlackHoleInset)){
				continue;
			}
			info.SetStartAction(false);
			info.MoveScript().SetMoveEnable(false);
			info.AnimationScript().SetWalkEnabled(false);
			((NormalEnemyMove)info.MoveScript()).StopMove();
			info.MoveScript().Interrupt();
		}
		enemyListCopy.Sort(new SortGameDistance(ballInformation.GetPosition()));
		for(int i = 0;i<enemyListCopy.Count;i++){
			GameObject enemy = enemyListCopy[i];
			// Skips enemies that already left the live list during the delays.
			if(!Singleton<GameData>.main.enemyList.Contains(enemy))
				continue;
			EnemyInformation info = enemy.GetComponent<EnemyInformation>();
			if(info.ContainsState(NormalEnemyState.BlackHoleInset)){
				continue;
			}
			((NormalEnemyBlood)info.BloodScript()).EnemyDied(NormalEnemyDiedType.Normal,isReviveTime == true ? 1 : 0);
			yield return new WaitForSeconds(waitKillTime);
			waitKillTime -= waitKillTime * GameGrobal.waitTimes;
		}

		// During a revive the clear-out ends by popping one scene and ball time scale level, so a
		// matching push must have been made.
		if(isReviveTime){
			isReviveTime = false;
			PopTimeScale(true);
		}
	}

	/// <summary>
	/// Counts the remaining seconds down one per deltaTime step while not paused, adding
	/// floor(bonus/seconds) each step and the remainder at the end, so the total equals _timeBonus.
	/// Example: 1000 over 30 seconds pays 33 thirty times, then 10. Zero seconds left is treated as
	/// one step.
	/// </summary>
	IEnumerator TimeBonus(){
		int index = 0;
		int time = _remainTime == 0 ? 1 : _remainTime;
		int needTimes = time;
		int addScore = Mathf.FloorToInt(_timeBonus/time);
		string boardTime = string.Empty;
		while(time > 0){
			yield return new WaitForSeconds(GameGrobal.deltaTime);
			if(!isPause){
				time--;
				boardTime = GetTimeFormat(time,string.Empty);
				// index is checked before it increments, so the first step updates the boards,
				// then every fourth; a fly-to-score effect appears every 18th step.
				if(index % 4 == 0){
					SetTimeBoard(boardTime);
				}
				index++;
				if(index % 18 == 0){
					Transform effect = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.EffectPool).Spawn("TimeToScore",timeToScoreFlyPosition.position,Quaternion.identity);
					TimeToScoreEffect effectScript = effect.GetComponent<TimeToScoreEffect>();
					effectScript.Move(Singleton<GameSceneUI>.main.scoreIcon.position);
				}
				Singleton<ScoreManager>.main.ScoreEffect();
				Singleton<GameSceneUI>.main.SetCurrentScore(addScore);
			}
		}
		SetTimeBoard("0000");
		Singleton<ScoreManager>.main.ScoreEffect();
		Singleton<GameSceneUI>.main.SetCurrentScore(_timeBonus - addScore*needTimes);
		// Restarts the timer that leads to CreateNextWave.
		createNextWaveInvoke.RestartInvoke(1);
	}

	/// <summary>
	/// Stopping the coroutine by name first keeps only one clear-out running.
	/// </summary>
	public void KillCurrentAllEnemy(bool needStopCreate){
		if(needStopCreate){
			Singleton<GameEnemy>.main.SetCreateEnabled(false,true);	
		}
		StopCoroutine("KillAllEnemy");
		StartCoroutine("KillAllEnemy");
	}

	/// <summary>
	/// When no enemy is alive, shifts the whole schedule so the next entry is due now. Example:
	/// next due at 40, now 32, so every entry moves 8 seconds earlier.
	/// </summary>
	private void CheckRoundComplete(){
		if(Singleton<GameData>.main.enemyList.Count <= 0){
			float timeDis = waveInfo.roundInfos[_createCurrentRoundIndex].enemyCreateTime - (Time.time - _gameStartTime);
			for(int i=0;i<waveInfo.roundInfos.Count;i++){
				waveInfo.roundInfos[i].enemyCreateTime -= timeDis;
			}
		}
	}

	/// <summary>
	/// Reaching maxiGameRound built waves wins the game. With currentGameRound 2 the third wave is
	/// being built, and the first-time flag is cleared.
	/// </summary>
	public void CreateNextWave(){
		if(currentGameRound >= maxiGameRound){
			Singleton<GameSceneUI>.main.GameOver(true);
		}else{
			if(isFirstTimePlayGame && currentGameRound == 2){
				 isFirstTimePlayGame = false;
			}
			InitWave(true);
		}
	}

	/// <summary>
	/// Only the Time mode spawns; Null ignores the call.
	/// </summary>
	public void CreateNextRound(){
		switch(nextRoundType){
			case CreateNextRoundType.Time:
				CreateRound();
				break;
			case CreateNextRoundType.Null:
				break;
		}
	}

	/// <summary>
	/// Spawns at most one due entry per call. The first spawn of a wave shows the next-round UI and
	/// targets; only non-boss waves start the countdown and skill cooling here. The round tip shows
	/// once per wave, and spawning is disabled after the last entry.
	/// </summary>
	private void CreateRound(){
		if(_createCurrentRoundIndex < waveInfo.roundInfos.Count && Time.time - _gameStartTime > waveInfo.roundInfos[_createCurrentRoundIndex].enemyCreateTime){
			if(!_createTargetInfo){
				Singleton<GameSceneUI>.main.NextRound();

				_createTargetInfo = true;
				StartCoroutine("WaveTargetInfoDisplay");
                if (!_isBossWave)
                {
                    StartCountTime();
                    Singleton<BallSkillManager>.main.StartCooling(false, 0);
                }
			}

			int enemyId = waveInfo.roundInfos[_createCurrentRoundIndex].enemyID;
			Singleton<GameEnemy>.main.CreateEnemy(enemyId,waveInfo.roundInfos[_createCurrentRoundIndex].enemyNb);
			if(!_lastWaveNb.Equals(currentGameRound)){
				_lastWaveNb = currentGameRound;
				Singleton<RoundTip>.main.Tip(Singleton<GameData>.main.enemyBaseInfos[enemyId.ToString()].isBoss == true ? RoundTipType.Boss : RoundTipType.Round);
				Singleton<GameSceneUI>.main.SetWaveTipNumber(currentGameRound);
			}
			if(++_createCurrentRoundIndex >= waveInfo.roundInfos.Count){
				Singleton<GameEnemy>.main.SetCreateEnabled(false,false);
			}
		}
	}

	/// <summary>
	/// Reveals the current wave's target items 0.3 seconds apart; while paused the index does not
	/// advance, so a pause delays items instead of skipping them.
	/// </summary>
	IEnumerator WaveTargetInfoDisplay(){
		int tempIndex = 0;
		int bossTempIndex = 3;

		if(!_isBossWave){
			while(tempIndex < 3){
				if(!isPause){
					if(waveInfo.targetInfos[tempIndex].hasQuest){
						waveInfo.targetInfos[tempIndex].targetItem.Display();
					}
					tempIndex++;
				}
				yield return new WaitForSeconds(0.3f);
			}
		}else{
			while(bossTempIndex < waveInfo.targetInfos.Count){
				if(!isPause){
					if(waveInfo.targetInfos[bossTempIndex].hasQuest){
						waveInfo.targetInfos[bossTempIndex].targetItem.Display();
					}
					bossTempIndex++;
				}
				yield return new WaitForSeconds(0.3f);
			}
		}
	}

	/// <summary>
	/// Only boss waves react; every active boss slot whose id matches gets the new fill amount.
	/// </summary>
	public void DropEnemyBlood(string id,float fillAmoutValue){
		if(_isBossWave){
			for(int i=3;i<waveInfo.targetInfos.Count;i++){
				GameWaveTargetInfo info = waveInfo.targetInfos[i];
				if(!info.hasQuest){
					continue;
				}
				if(id.Equals(info.id)){
					((WaveTargetBoss)info.targetItem).SetFillAmout(fillAmoutValue);
				}
			}
		}
	}

	/// <summary>
	/// Normal waves report quest 0 and update the target item's count; boss waves report quest 1
	/// and only count. Ids are compared as strings with the slot ids set in InitWave.
	/// </summary>
	private void KillEnemy(string id){
		if(GameGrobal.isGuide)
			return;

		killCount[int.Parse(id)]++;

		if(!_isBossWave){
			Singleton<QuestsManager>.main.UpdateQuest(0,1);
			for(int i=0;i<3;i++){
				GameWaveTargetInfo info = waveInfo.targetInfos[i];
				if(!info.hasQuest){
					continue;
				}
				if(id.Equals(info.id)){
					WaveTargetItem targetItem = (WaveTargetItem)info.targetItem;
					targetItem.KillEnemy(++info.targetCurrentNb);
					info.questComplete = info.targetCurrentNb >= info.targetNeedNb;
				}
			}
		}else{
			Singleton<QuestsManager>.main.UpdateQuest(1,1);
			for(int i=3;i<waveInfo.targetInfos.Count;i++){
				GameWaveTargetInfo info = waveInfo.targetInfos[i];
				if(!info.hasQuest){
					continue;
				}
				if(id.Equals(info.id)){
					info.questComplete = ++info.targetCurrentNb >= info.targetNeedNb;
				}
			}
		}
	}

	/// <summary>
	/// True when every used slot of the current wave type is complete, and also when no slot is
	/// used.
	/// </summary>
	private bool QuestComplete(){
		bool complete = true;
		if(!_isBossWave){
			for(int i=0;i<3;i++){
				if(!waveInfo.targetInfos[i].hasQuest){
					continue;
				}
				if(!waveInfo.targetInfos[i].questComplete){
					complete = false;
					break;
				}
			}
		}else{
			for(int i=3;i<waveInfo.targetInfos.Count;i++){
				if(!waveInfo.targetInfos[i].hasQuest){
					continue;
				}
				if(!waveInfo.targetInfos[i].questComplete){
					complete = false;
					break;
				}
			}
		}
		return complete;
	}

	/// <summary>
	/// Time.time with six decimals plus a rising counter, such as "12.345678-7"; the counter keeps
	/// names distinct within one frame.
	/// </summary>
	public string GetSpecialName(){
		string str = "{0}-{1}";
		return string.Format(str,Time.time.ToString("0.000000"),++_specailNameIndex);
	}

	/// <summary>
	/// The first wave reports only its own used seconds; later waves add _gameTime. Example: 185
	/// seconds is returned as "03'05".
	/// </summary>
	public string GetGameTime(){
		int time = 0;
		if(currentGameRound <= 1){
			time = Mathf.CeilToInt(_roundTime - _remainTime);
		}else{
			time = (int)_gameTime + Mathf.CeilToInt(_roundTime - _remainTime);
		}
		return GetTimeFormat(time,"'");
	}
	#endregion
	#region Quest
	public bool IsQuestComplete(){
		return _questComplete;
	}

	private void SetQuestComplete(bool complete){
		_questComplete = complete;
	}
	#endregion
	#region GetSet
	public bool IsBossWave(){
		return _isBossWave;
	}

	public bool GetQuestStart(){
		return _questStart;
	}

	public float GameRemineTime(){
		return _remainTime;
	}
	#endregion

	/// <summary>
	/// Sets Unity's global time scale directly, outside both queues; the tutorial uses it to freeze
	/// play.
	/// </summary>
	public void SetTimeScale(float timeScale){
		Time.timeScale = timeScale;
	}

	/// <summary>
	/// Each push should be matched by a PopTimeScale with the same flag so both stacks stay in
	/// step.
	/// </summary>
	public void PushTimeScale(float timeScale,bool includeSetBallTimeScale = true){
		if(includeSetBallTimeScale){
			PushBallTimeScale(timeScale);
		}
		PushSceneTimeScale(timeScale);
	}

	public void PopTimeScale(bool includeSetBallTimeScale = true){
		if(includeSetBallTimeScale){
			PopBallTimeScale();
		}
		PopSceneTimeScale();
	}

	/// <summary>
	/// Spreads the update over frames by yielding at every 50th event (0, 50, 100...); push and pop
	/// restart it, so the latest scale wins.
	/// </summary>
	IEnumerator ISetTimeScale(){
		Singleton<SoundManager>.main.SetTimeScale(fbTimeScale);
		for(int i=0;i<timeEvent.Count;i++){
			timeEvent[i].SetTimeScale(fbTimeScale);

			if(i%50 == 0){
				yield return new WaitForSeconds(GameGrobal.deltaTime);
			}
		}
	}

	/// <summary>
	/// Applies the ball scale to one ball event per deltaTime step.
	/// </summary>
	private IEnumerator ISetBallTimeScale(){
		for(int i=0;i<ballTimeEvent.Count;i++){
			ballTimeEvent[i].SetTimeScale(ballTimeScale);
			yield return new WaitForSeconds(GameGrobal.deltaTime);
		}
	}

	/// <summary>
	/// The wave timer is skipped in tutorial mode because InitGame never creates it there.
	/// </summary>
	public void Pause(bool pause){
		isPause = pause;
		if(!GameGrobal.isGuide){
			createNextWaveInvoke.Pause(pause);
		}
		StopCoroutine("IPause");
		StartCoroutine("IPause");
	}

	/// <summary>
	/// Pauses or resumes every scene time event, yielding at every 50th event like ISetTimeScale.
	/// </summary>
	IEnumerator IPause(){
		for(int i=0;i<timeEvent.Count;i++){
			timeEvent[i].Pause(isPause);

			if(i%50 == 0){
				yield return new WaitForSeconds(GameGrobal.deltaTime);
			}
		}
	}

	public void Interrupt(){
		for(int i=0;i<timeEvent.Count;i++){
			timeEvent[i].Interrupt();
		}
	}

	/// <summary>
	/// Events in timeEvent receive scene scale changes, pauses and Interrupt.
	/// </summary>
	public void AddTimeEvent<T>(T script) where T : DoTimeEvent{
		timeEvent.Add(script);
	}

	public void RemoveTimeEvent<T>(T script) where T : DoTimeEvent{
		timeEvent.Remove(script);
	}

	public void AddBallTimeEvent<T>(T script) where T : DoTimeEvent{
		ballTimeEvent.Add(script);
	}

	public void RemoveBallTimeEvent<T>(T script) where T : DoTimeEvent{
		ballTimeEvent.Remove(script);
	}

	/// <summary>
	/// The phone vibrates only when GameSave.shake is 0.
	/// </summary>
	public void ShortShakePhoneAndCamera(){
		CameraShake.instance.DoShake(5,Vector3.one,Vector3.one,0.03f,70,0.7f,1,true);
		if(Singleton<GameSave>.main.shake.Equals(0)){
			Handheld.Vibrate();
		}
	}

	public void ShakePhoneAndCamera(Camera[] cameras,int numberOfShakes,Vector3 shakeAmount,Vector3 rotationAmount,float distance,float speed,float decay){
		CameraShake.instance.DoShake(cameras,numberOfShakes,shakeAmount,rotationAmount,distance,speed,decay,1,true);
		if(Singleton<GameSave>.main.shake.Equals(0)){
			Handheld.Vibrate();
		}
	}

	/// <summary>
	/// Interrupts time events and revive, lets ReviveCountDown choose, stops spawning, shows the
	/// result, interrupts skills and stops the camera follow.
	/// </summary>
	public void GameOver(){

		Interrupt();
		ballInformation.ReviveCancel();
		Singleton<ReviveCountDown>.main.Choose();
		Singleton<GameEnemy>.main.SetCreateEnabled(false,true);
		Singleton<GameResult>.main.Display();
		Singleton<BallSkillManager>.main.Interrupt();
		Singleton<GameCamera>.main.StopFollow();
	}

	/// <summary>
	/// fbTimeScale is read back from the queue after the push, then broadcast again from the first
	/// event.
	/// </summary>
	private void PushSceneTimeScale(float timeScale){
		timeEventQueue.Push(timeScale);
		fbTimeScale = timeEventQueue.Get();
		StopCoroutine("ISetTimeScale");
		StartCoroutine("ISetTimeScale");
	}

	private void PopSceneTimeScale(){
		timeEventQueue.Pop();
		fbTimeScale = timeEventQueue.Get();
		StopCoroutine("ISetTimeScale");
		StartCoroutine("ISetTimeScale");
	}

	/// <summary>
	/// Same as the scene version but for the ball stack and ballTimeEvent.
	/// </summary>
	public void PushBallTimeScale(float timeScale){
		ballTimeEventQueue.Push(timeScale);
		ballTimeScale = ballTimeEventQueue.Get();
		StopCoroutine("ISetBallTimeScale");
		StartCoroutine("ISetBallTimeScale");
    }

    public void PopBallTimeScale()
    {
        ballTimeEventQueue.Pop();
        ballTimeScale = ballTimeEventQueue.Get();
        StopCoroutine("ISetBallTimeScale");
        StartCoroutine("ISetBallTimeScale");
    }

	//SHARE
	public void Share(int type){
		Singleton<SoundManager>.main.Button();
		if(Localization.language == "Chinese"){
			cn.sharesdk.unity3d.ShareContent content=new cn.sharesdk.unity3d.ShareContent();
			content.SetText (string.Empty);
			content.SetImagePath(Application.persistentDataPath + "/Share.png");
			content.SetTitle("滚吧球球");
			content.SetTitleUrl("http://itunes.apple.com/app/idYOUR_APP_ID");
			content.SetUrl("http://itunes.apple.com/app/idYOUR_APP_ID");
			content.SetSite("滚吧球球");
			content.SetSiteUrl("http://itunes.apple.com/app/idYOUR_APP_ID");
			content.SetShareType((int)cn.sharesdk.unity3d.ContentType.Image);
			content.SetShareContentCustomize((cn.sharesdk.unity3d.PlatformType)type, content);
			ssdk.ShowShareContentEditor((cn.sharesdk.unity3d.PlatformType)type, content);
		}else{
			cn.sharesdk.unity3d.ShareContent content=new cn.sharesdk.unity3d.ShareContent();
			content.SetText (string.Empty);
			content.SetImagePath(Application.persistentDataPath + "/Share.png");
			content.SetTitle("滚吧球球");
			content.SetTitleUrl("http://itunes.apple.com/app/idYOUR_APP_ID");
			content.SetUrl("http://itunes.apple.com/app/idYOUR_APP_ID");
			content.SetSite("滚吧球球");
			content.SetSiteUrl("http://itunes.apple.com/app/idYOUR_APP_ID");
			content.SetShareType((int)cn.sharesdk.unity3d.ContentType.Image);
			content.SetShareContentCustomize((cn.sharesdk.unity3d.PlatformType)type, content);
			ssdk.ShowShareContentEditor((cn.sharesdk.unity3d.PlatformType)type, content);
		}
	}

	void ShareResultHandler (int reqID,cn.sharesdk.unity3d.ResponseState state, cn.sharesdk.unity3d.PlatformType type ,Hashtable result)
	{
		if (state == cn.sharesdk.unity3d.ResponseState.Success) 
		{
		} 
		else if (state == cn.sharesdk.unity3d.ResponseState.Fail) 
		{
		} 
		else if (state == cn.sharesdk.unity3d.ResponseState.Cancel) 
		{
		}
	}

    /// <summary>
    /// Each call advances _guideIndex one step. Indices without a case (4–18, 24–38) only advance
    /// the counter, so that many calls are needed to reach the next scripted step. Steps that call
    /// Invoke chain themselves; Invoke uses scaled time, so such timers do not run while the time
    /// scale is 0.
    /// </summary>
    public void NextGuide(){
        _guideIndex++;

        switch (_guideIndex)
        {
            case 0:
                _guideMask.SetActive(true);
                _guideArray[7].SetActive(true);
                _guideText.text = Localization.Get("GUIDE3");
                break;
            case 1:
                _guideMask.SetActive(true);
                _guideArray[7].SetActive(true);
                _guideText.text = Localization.Get("GUIDE4");
                break;
            case 2:
                itemPointList.AddRange(Helper.GetAllChildComponent<GameItemPoint>(randomItemPanel, false));
                StartCoroutine("CreateItem");
                _guideText.text = Localization.Get("GUIDE15");
                _guideMask.SetActive(true);
                _guideArray[7].SetActive(true);
                break;
            case 3:            
                SetTimeScale(1f);
                break;
            case 19:
                Invoke("NextGuide", 1f);
                break;

            case 20:
                SetTimeScale(0f);
                 _guideFrame.SetActive(true);
                _guideText.text = Localization.Get("GUIDE5");
                _guideMask.SetActive(true);
                _guideArray[0].SetActive(true);
                break; 
            case 21:
                _guideFrame.SetActive(false);
                _guideArray[1].SetActive(true);
                break;
            case 22:
                SetTimeScale(0f);
                _guideFrame.SetActive(true);
                _guideText.text = Localization.Get("GUIDE6");
                _guideMask.SetActive(true);
                _guideArray[7].SetActive(true);
                break;
            case 23:
                SetTimeScale(1f);
                _guideText.text = Localization.Get("GUIDE16");
                StartCoroutine("CreateItem");
                break;
            case 39:
                Invoke("NextGuide", 2f);
                Singleton<GameEnemy>.main.CreateEnemy(0, 10);
                Singleton<GameEnemy>.main.CreateEnemy(1, 10);
                break;

            case 40:
                SetTimeScale(0f);
                _guideMask.SetActive(true);
                _guideArray[7].SetActive(true);
                _guideFrame.SetActive(true);
                _guideText.text = Localization.Get("GUIDE7");
                // Time is frozen at this step, so the 15 second skip timer only runs once step 41
                // restores time; step 42 cancels it.
                Invoke("SkipGuide",15f);
                break;
            case 41:
                _guideText.text = Localization.Get("GUIDE8");
                SetTimeScale(1f);
                break;

            case 42:
                CancelInvoke("SkipGuide");
                SetTimeScale(0f);
                _guideFrame.SetActive(true);
                _guideText.text = Localization.Get("GUIDE9");
                _guideMask.SetActive(true);
                _guideArray[2].SetActive(true);
                break;
            case 43:
                SetTimeScale(1f);
                _guideFrame.SetActive(false);
                Invoke("NextGuide", 5f);
                _guideMask.SetActive(false);
                _guideArray[2].SetActive(false);
                Singleton<GameEnemy>.main.CreateEnemy(0, 10);
                Singleton<GameEnemy>.main.CreateEnemy(1, 10);
                break;

            case 44:
                SetTimeScale(0f);
                _guideFrame.SetActive(true);
                _guideText.text = Localization.Get("GUIDE11");
                _guideMask.SetActive(true);
                _guideArray[3].SetActive(true);
                break;
            case 45:
                SetTimeScale(1f);
                _guideFrame.SetActive(false);
                Singleton<BallSkillManager>.main.ActiveInvincible();
                _guideMask.SetActive(false);
                _guideArray[3].SetActive(false);

                Invoke("NextGuide", 3.5f);
                break;

            case 46:
                SetTimeScale(0f);
                _guideFrame.SetActive(true);
                _guideText.text = Localization.Get("GUIDE12");
                _guideMask.SetActive(true);
                _guideArray[4].SetActive(true);
                break;
            case 47:
                SetTimeScale(1f);
                _guideFrame.SetActive(false);
                _guideMask.SetActive(false);
                _guideArray[4].SetActive(false);
                Invoke("NextGuide", 5f);
                break;

            case 48:
                SetTimeScale(0f);
                _guideFrame.SetActive(true);
                _guideText.text = Localization.Get("GUIDE13");
                _guideMask.SetActive(true);
                _guideArray[5].SetActive(true);
                break;

            case 49:
                _guideText.text = Localization.Get("GUIDE14");
                _guideArray[5].SetActive(false);
                _guideArray[7].SetActive(true);
                break;


            case 50:
                Singleton<GameSetting>.main.SelectControlType(0);
                Singleton<GameSetting>.main.SetControlEnable(true);
                // Leaving the tutorial adds a kill for animals 0 and 1, which makes
                // isFirstTimePlayGame false when online, then saves and loads Main through the
                // Loading2 scene.
                GameGrobal.isGuide = false;
                Singleton<GameSave>.main.animalsKillCount[0]++;
                Singleton<GameSave>.main.animalsKillCount[1]++;
                Singleton<SoundManager>.main.ChangeBGM(BGMType.MAIN, 0.5f);
                Singleton<GameManager>.main.SetTimeScale(1);
                Singleton<UserManager>.main.SaveData();
                Singleton<GameSave>.main.loadScene = "Main";
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync("Loading2").allowSceneActivation = true;
                break;
        }
    }
    /// <summary>
    /// Current tutorial step; -1 before the first NextGuide call.
    /// </summary>
    public int _guideIndex;
    public Text _guideText;
    public GameObject _guideFrame;
    public GameObject _guideMask;
    public GameObject[] _guideArray;
    public Button _exitButton;
    /// <summary>
    /// Jumps to step 43 as if it had run: spawns the same enemies and schedules NextGuide, which
    /// moves on to step 44.
    /// </summary>
    void SkipGuide(){
        _guideIndex = 43;
        Singleton<GameEnemy>.main.CreateEnemy(0, 10);
        Singleton<GameEnemy>.main.CreateEnemy(1, 10);
        Invoke("NextGuide", 5f);
    }
}
