/*
 * A sword ring that circles the ball. Each activation from the pool runs OnEnable, which pushes a
 * slow time scale and gathers the swords at the centre. IMoveUp then raises the ring, after which
 * the swords spread to their circle slots and turn outward. When the turning ends, PrepareOver
 * enables the damage collider and spinning, pops the time scale and sets up DespawnSword. While it
 * is active, Update keeps the ring on the ball and OnTriggerStay damages what it touches.
 * DespawnSword stops all this and throws the swords outward, and then the item despawns.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SwordItem : BallSkill {
	public Transform swordPanel;
	public Transform swordPositionPanel;
	public Transform swordUpPoint;
	public GameObject swordParticle;
	public AudioSource audioSource;

	/// <summary>
	/// Gathered once in Awake. The coroutines index swordPanel and swordPositionPanel children by
	/// the same i, so both panels need matching counts and order.
	/// </summary>
	private List<Sword> swords = new List<Sword> ();
	private float upTime = 0.2f;//升起时间
	private float moveTime = 0.15f;//移动时间
	private float rotationTime = 0.3f;//转动时间
	private float flyAwayTime = 2f;
	private float attackBossRating = 0.1f;//对boss攻击的攻速
	private float swordDistance = 4f;//与人物之间的距离
	private float swordFlyDistance = 100f;//剑向外飞出的距离
	private float rotateSpeed = 25f;//转动速度

	private SphereCollider _collider;
	/// <summary>
	/// Compared with Time.time so that a boss takes at most one hit per attackBossRating seconds.
	/// </summary>
	private float lastAttackBossTime;
	private Transform _transform;
	private bool rotationEnabeld;
	private float swordGapAngle;
	private float progressSwordMoveUp;
	private float startTimeSwordMoveUp;
	private float progressMoveLerp;
	private float startTimeMoveLerp;
	private float progressRotationLerp;
	private float startTimeRotationLerp;
	private bool isPause;
	private DoInvoke despawnSwordInvoke;
	private bool followEnabled = true;

	protected override void Awake ()
	{
		base.Awake ();
		_collider = GetComponent <SphereCollider> ();
		_transform = this.transform;
		swords.AddRange (Helper.GetAllChildComponent <Sword> (swordPanel, false));
	}

	void OnEnable()
	{
		// OnEnable runs on every activation from the pool, so it serves as the reset for reuse.
		base.Init ();
		isPause = false;
		followEnabled = true;
		rotationEnabeld = false;
		Singleton<SoundManager>.main.PlaySoundCover ("sword show");
		foreach (Sword sword in swords) {
			sword.SetColliderEnabled (false);
		}
		// Popped in PrepareOver, or in Interrupt if the swords had not finished rising.
		Singleton<GameManager>.main.PushTimeScale (0.1f,true);
		AddTimeEvent ();
		SwordShowEffect ();
	}

	void SwordShowEffect ()
	{
		// With 6 swords, the gap is 60 degrees.
		swordGapAngle = 360f / swordPanel.childCount;
		swordPanel.localPosition = Vector3.zero;
		for (int i = 0; i < swordPanel.childCount; i++) {
			swordPanel.GetChild(i).localEulerAngles = new Vector3 (270,0,0);
			swordPanel.GetChild (i).localPosition = Vector3.zero;
		}
		SortSword ();
		StartCoroutine ("IMoveUp");
	}

	IEnumerator IMoveUp()
	{
		progressSwordMoveUp = 0f;
		startTimeSwordMoveUp = 0f;
		while(progressSwordMoveUp<1f){
			if (!isPause) {
				startTimeSwordMoveUp += GameGrobal.deltaTime;
				// The elapsed time divided by upTime gives the progress. With upTime 0.2 and a
				// deltaTime of 0.02, it reaches 1 after 10 steps. Lerp clamps at 1, so the panel
				// ends exactly on swordUpPoint.
				progressSwordMoveUp = startTimeSwordMoveUp / upTime;
				swordPanel.position = Vector3.Lerp (swordPanel.position, swordUpPoint.position, progressSwordMoveUp);
			}
			yield return new WaitForEndOfFrame ();
		}
		// Both start together. The move takes 0.15 s and the turn 0.3 s, so PrepareOver follows
		// the longer turn.
		StartCoroutine ("ISwordMoveToPosition");
		StartCoroutine ("ISwordMoveToPositionRotate");
	}

	IEnumerator ISwordMoveToPosition()
	{
		progressMoveLerp = 0f;
		startTimeMoveLerp = 0f;
		while(progressMoveLerp<1f){
			if (!isPause) {
				startTimeMoveLerp += GameGrobal.deltaTime;
				progressMoveLerp = startTimeMoveLerp / moveTime;
				for (int i = 0; i < swordPanel.childCount; i++) {
					swordPanel.GetChild (i).position = Vector3.Lerp (swordPanel.GetChild (i).position, swordPositionPanel.GetChild (i).position, progressMoveLerp);
				}
			}
			yield return new WaitForEndOfFrame ();
		}
	}

	IEnumerator ISwordMoveToPositionRotate()
	{
		progressRotationLerp = 0f;
		startTimeRotationLerp = 0f;
		while(progressRotationLerp<1f){
			if (!isPause) {
				startTimeRotationLerp += GameGrobal.deltaTime;
				progressRotationLerp = startTimeRotationLerp / rotationTime;
				for (int i = 0; i < swordPanel.childCount; i++) {
					// Each sword is pointed away from the item's centre.
					swordPanel.GetChild (i).rotation = Quaternion.LookRotation ((swordPanel.GetChild (i).position - transform.position).normalized);
				}
			}
			yield return new WaitForEndOfFrame ();
		}
		PrepareOver ();
	}

	void PrepareOver()
	{
		if (Singleton<SoundManager>.main.GetSoundEnabled ()) {
			audioSource.Play ();
			Singleton<SoundManager>.main.AddLoopAudioSource (audioSource);
		}
		SetColliderEnable (true);
		rotationEnabeld = true;
		Singleton<GameManager>.main.PopTimeScale (true);
		swordParticle.SetActive (true);
		// Sets up the DespawnSword call with GameGrobal.swordTime, the same span the countdown tip
		// shows.
		despawnSwordInvoke = new DoInvoke (this,"DespawnSword", GameGrobal.swordTime, true, 1f);
		Singleton<SkillCountDownTip>.main.StartSkillCountDown (GameGrobal.swordTime);
	}

	void SortSword()
	{
		for (int i = 0; i < swordPanel.childCount; i++) {
			// Slot i sits at angle i times the gap plus 90 on a circle of radius swordDistance
			// around the current position. With 4 swords the angles are 90, 180, 270 and 360.
			Vector3 position = Helper.GetCircleFun (transform.position, swordDistance, 0, i * swordGapAngle + 90);
			swordPositionPanel.GetChild (i).position = position;
		}
	}

	void Update()
	{
		if (followEnabled) {
			// Turned off at despawn so the fly-away centre stays still.
			_transform.position = Singleton<GameManager>.main.ballInformation.GetPosition ();
		}
		if (rotationEnabeld) {
			// The ring turns rotateSpeed degrees per frame, not per second.
			swordPanel.Rotate (0, 1 * rotateSpeed, 0, Space.Self);
		}
	}

	void OnTriggerStay(Collider collider)
	{
		// Normal enemies are damaged on every stay callback. Bosses are limited by
		// attackBossRating, and eggs get EatEgg(2).
		if (collider.tag.Equals ("Normal_Enemy")) {
			EnemyInformation enemyInformation = collider.GetComponent <EnemyInformation> ();
			((NormalEnemyBlood)enemyInformation.BloodScript ()).SetBlood (-GameGrobal.swordCost,NormalEnemyDiedType.Sword, 1);
		} else if (collider.tag.Equals ("Boss") && Time.time - lastAttackBossTime > attackBossRating) {
			lastAttackBossTime = Time.time;
			EnemyInformation enemyInformation = collider.GetComponent <EnemyInformation> ();
			enemyInformation.BloodScript ().SetBlood (-GameGrobal.swordCost);
		} else if (collider.tag.Equals ("ChickenEgg")) {
			Egg egg = collider.GetComponent <Egg> ();
			egg.EatEgg (2);
		}
	}

	void DespawnSword()
	{
		audioSource.Pause ();
		Singleton<SoundManager>.main.RemoveLoopAudioSource (audioSource);
		Singleton<SoundManager>.main.PlaySoundCover ("sword over");
		SetColliderEnable (false);
		swordParticle.SetActive (false);
		RemoveTimeEvent ();
		rotationEnabeld = false;
		followEnabled = false;
		Singleton<BallSkillManager>.main.StartCooling (true);
		SwordFly ();
	}

	void SwordFly ()
	{
		foreach (Sword sword in swords) {
			sword.SetColliderEnabled (true);
		}
		StartCoroutine ("IFlyAway");
	}

	IEnumerator IFlyAway()
	{
		List<Vector3> flyAwayPosition = new List<Vector3> ();
		for (int i = 0; i < swordPanel.childCount; i++) {
			// Each target lies swordFlyDistance from the centre, along the line through that
			// sword.
			flyAwayPosition.Add(Helper.GetVectorPosition (transform.position, (swordPanel.GetChild (i).position - transform.position).normalized, swordFlyDistance));
		}
		float timer = 0f;
		while (timer < flyAwayTime) {
			if (!isPause) {
				// This loop uses Time.deltaTime, unlike the earlier coroutines. Each frame a sword
				// covers deltaTime times 0.8 of its remaining distance.
				timer += Time.deltaTime;
				for (int i = 0; i < swordPanel.childCount; i++) {
					swordPanel.GetChild (i).position = Vector3.Lerp (swordPanel.GetChild (i).position, flyAwayPosition [i], Time.deltaTime * 0.8f);
					swordPanel.GetChild (i).rotation = Quaternion.LookRotation ((swordPanel.GetChild (i).position - transform.position).normalized);
				}
			}
			yield return new WaitForEndOfFrame ();
		}
		// The item despawns after flyAwayTime seconds of unpaused time, wherever the swords are by
		// then.
		Singleton<GamePoolManager>.main.GetPool (GamePoolManager.PoolType.BallSkillEffectPool).Despawn (transform);
	}

	void SetColliderEnable(bool enabled)
	{
		_collider.enabled = enabled;
	}

	public override void Pause (bool pause)
	{
		base.Pause (pause);
		isPause = pause;
		// PrepareOver makes the despawn invoke once the swords have risen.
		if (despawnSwordInvoke != null)
			despawnSwordInvoke.Pause (pause);
		SetColliderEnable (!pause);
		rotationEnabeld = !pause;
		audioSource.Pause (pause);
	}

	public override void Interrupt ()
	{
		base.Interrupt ();
		SetColliderEnable (false);
		followEnabled = false;
		// Null until PrepareOver has run.
		if (despawnSwordInvoke != null)
			despawnSwordInvoke.CancelInvoke ();
		// Interrupted while the swords rise, before PrepareOver: the time scale pushed in OnEnable is still on.
		if (progressSwordMoveUp < 1f || progressRotationLerp < 1f)
			Singleton<GameManager>.main.PopTimeScale (true);
		audioSource.Pause ();
	}
}
