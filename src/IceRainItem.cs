/*
 * A falling ice projectile for the ice-rain skill, reused through the BallSkillEffectPool. Init
 * gives it a random size, clears what it hit on its last use and launches it with an impulse. When
 * it touches a collider tagged Rock or Road, it spawns a ground particle and shakes the camera. It
 * then damages enemies and bosses within IceRainManager.hitRange, eats eggs in that range and
 * despawns itself. Pause and Interrupt freeze its rigidbody and disable its collider.
 */
using UnityEngine;
using System.Collections.Generic;

public class IceRainItem : BallSkill
{
    private Rigidbody _rigidbody;
	private Transform particle;
	private Collider _selfCollider;
	/// <summary>
	/// Kept so that Pause(false) can apply the same launch impulse again.
	/// </summary>
	private Vector3 forceAndDir;
	/// <summary>
	/// Filled by GetAroundEnemy on impact and cleared in Init, so a reused pooled item starts with
	/// empty lists.
	/// </summary>
	private List<GameObject> aroundEnemy = new List<GameObject> ();
	private List<Egg> aroundEgg = new List<Egg>();

	protected override void Awake(){
		base.Awake ();
		_rigidbody = GetComponent <Rigidbody> ();
		_selfCollider = GetComponent <Collider> ();
	}

	public void Init(Vector3 direction,float force)
	{
		base.Init ();
		AddTimeEvent ();
		// The uniform scale is between 0.1 and 0.8, so the ice pieces differ in size.
		float rd = Random.Range (0.1f, 0.8f);
		transform.localScale = Vector3.one * rd;
		aroundEnemy.Clear ();
		aroundEgg.Clear ();
		// Zeroing the velocity first makes the impulse the item's only motion, even if it still
		// moved from its last use.
		_rigidbody.velocity = Vector3.zero;
		forceAndDir = direction * force;
		_rigidbody.AddForce (forceAndDir, ForceMode.Impulse);
		// The forward axis is pointed along the flight direction, then the model is tilted 90
		// degrees about its own X axis.
		transform.rotation = Quaternion.LookRotation (direction) *Quaternion.Euler (new Vector3 (90f, 0f, 0f));
	}

	void OnTriggerEnter(Collider collider){
		if (collider.tag.Equals ("Rock")||collider.tag.Equals ("Road")) {
			// The particle is placed at a point that Helper.GetRaycastPoint finds by casting down
			// from 10 units above the item.
			particle = Singleton<GamePoolManager>.main.GetPool (GamePoolManager.PoolType.ParticlePool).Spawn ("Snowstorm_boom", Helper.GetRaycastPoint (transform.position + Vector3.up * 10f, Vector3.down, 9), Quaternion.identity);
			BallSkillParticle ballSkillParticle = particle.GetComponent <BallSkillParticle> ();
			ballSkillParticle.Init (GamePoolManager.PoolType.ParticlePool, 2f);
			// HitAroundEnemy despawns the item, so this first ground contact ends its flight.
			HitAroundEnemy ();
		}
	}

	void HitAroundEnemy()
	{
		Singleton<GameManager>.main.ShakePhoneAndCamera (new Camera[]{ Camera.main}, 5, Vector3.one, Vector3.one, 0.05f, 80f, 0.6f);
		GetAroundEnemy ();
		for (int i = 0; i < aroundEnemy.Count; i++) {
			GameObject target = aroundEnemy [i];
			// Only entries tagged Normal_Enemy or Boss lose GameGrobal.iceRainCost blood; other
			// objects in the list are skipped.
			if (target.tag.Equals ("Normal_Enemy")||target.tag.Equals("Boss")) {
				EnemyInformation enemyInformation = target.GetComponent <EnemyInformation> ();
				enemyInformation.BloodScript ().SetBlood (-GameGrobal.iceRainCost);
			}
		}
		foreach (var egg in aroundEgg) {
			egg.EatEgg (2);
		}
		// Pairs with AddTimeEvent in Init before the item goes back to the pool.
		RemoveTimeEvent ();
		Singleton<GamePoolManager>.main.GetPool (GamePoolManager.PoolType.BallSkillEffectPool).Despawn (transform);
	}

	void GetAroundEnemy()
	{
		Vector3 position = transform.position;
		for (int i = 0; i < Singleton<GameData>.main.enemyList.Count; i++) {
			// The test is strictly less than hitRange, so an entity exactly at the edge is missed.
			// The three lists are scanned separately.
			if (Vector3.Distance (position, Singleton<GameData>.main.enemyList [i].transform.position) < Singleton<IceRainManager>.main.hitRange) {
				aroundEnemy.Add (Singleton<GameData>.main.enemyList [i]);
			}
		}
		for (int i = 0; i < Singleton<GameData>.main.bossList.Count; i++) {
			if (Vector3.Distance (position, Singleton<GameData>.main.bossList [i].transform.position) < Singleton<IceRainManager>.main.hitRange) {
				aroundEnemy.Add (Singleton<GameData>.main.bossList [i]);
			}
		}
		for (int i = 0; i < Singleton<GameData>.main.eggList.Count; i++) {
			if (Vector3.Distance (position, Singleton<GameData>.main.eggList[i].transform.position) < Singleton<IceRainManager>.main.hitRange) {
				aroundEgg.Add (Singleton<GameData>.main.eggList [i]);
			}
		}
	}

	/// <summary>
	/// Resuming sets the velocity again to forceAndDir divided by mass, through the impulse,
	/// because the pause had zeroed it.
	/// </summary>
	public override void Pause (bool pause)
	{
		base.Pause (pause);
		if (pause) {
			_rigidbody.velocity = Vector3.zero;
			_selfCollider.enabled = false;
			_rigidbody.constraints = RigidbodyConstraints.FreezeAll;
		} else {
			_selfCollider.enabled = true;
			_rigidbody.constraints = RigidbodyConstraints.None;
			_rigidbody.AddForce (forceAndDir, ForceMode.Impulse);
		}
	}

	/// <summary>
	/// Freezes the item the same way as a pause does, but nothing here resumes it.
	/// </summary>
	public override void Interrupt ()
	{
		base.Interrupt ();
		_rigidbody.velocity = Vector3.zero;
		_selfCollider.enabled = false;
		_rigidbody.constraints = RigidbodyConstraints.FreezeAll;
	}
}
