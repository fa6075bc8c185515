/*
 * A large missile that drops into the ground, fires a stream of small missiles, then fades out and
 * returns to its pool. LaunchMissile tweens it down past the ground point and spawns an impact
 * effect part way down. On arrival it enables its collider, shakes the camera and schedules
 * MoveComplete, which sets the Fire animator trigger. StartFire runs CreateMissile, which spawns
 * the missiles, starts the manager's next cooldown, fades the materials and despawns.
 * createMissileEnabled doubles as the pause flag for both loops in that coroutine.
 */
using PathologicalGames;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class BigMissile : BallSkill
{
	float percentage = 0.6f;
    public Transform firePositionPanel;
	public GameObject particle;
	public int createMissileNumber;
	int firePositionIndex = 0;
	Animator _animator;
    DG.Tweening.Tween moveTween;
	Collider _collider;
	Vector3 groundPoint;
	bool hasTouchGroundParticle;
	float speed = 40f;
	public GameObject particleSyst;
	public MeshRenderer[] rens;
	public Material[] mats;
	float currentFadeOut;
	NavMeshObstacle navMeshObstacle;
	DoInvoke moveCompleteInvoke;

	int _needCreateMissileNb = 35;
	float missileInterval = 0.15f;

	bool createMissileEnabled = true;

	protected override void Awake ()
	{
		base.Awake ();
		_animator = GetComponent<Animator> ();
		_collider = GetComponent<Collider> ();
		navMeshObstacle = GetComponent<NavMeshObstacle>();
        // Renderer.material gives each renderer its own material instance, so fading these leaves
        // the shared asset alone; rens needs at least one entry for mats[0].
        mats = new Material[rens.Length];
        for (int i = 0; i < rens.Length; i++) {
            mats[i] = rens[i].material;
        }
		currentFadeOut = mats [0].GetFloat ("_xiosan");
		moveCompleteInvoke = new DoInvoke(this, "MoveComplete", 0.5f, false);
	}

	public void LaunchMissile()
	{
        base.Init();

        Singleton<SoundManager>.main.PlaySoundCover("big missile launch");

        AddTimeEvent();
        particle.SetActive (true);
		_collider.enabled = false;
		hasTouchGroundParticle = false;
        createMissileEnabled = true;
        navMeshObstacle.enabled = true;

		_animator.SetTrigger ("Off");

		// Replaces the field's starting value of 35 on every launch.
		_needCreateMissileNb = (int)GameGrobal.missileCreateNb;


		groundPoint = Helper.GetRaycastPoint (transform.position, Vector3.down, 9);
		// The target is 13 below the ground hit, and the tween is speed-based at 40 units per
		// second, so a start 27 above ground covers 40 units in 1 second.
		moveTween = transform.DOMoveY (groundPoint.y - 13f, speed, false);
		moveTween.SetSpeedBased (true);
		moveTween.SetEase (Ease.Linear);
		moveTween.OnUpdate (() => {
			// With linear ease, the impact fires at 60% of the distance; hasTouchGroundParticle
			// limits it to once per launch.
			if(!hasTouchGroundParticle && moveTween.ElapsedPercentage (true) >= percentage)
			{
                Singleton<SoundManager>.main.PlaySoundCover("big missile hit ground");
                hasTouchGroundParticle = true;
                Transform bombParticle = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.ParticlePool).Spawn ("MissileImpact", groundPoint + Vector3.up, Quaternion.identity);

                BallSkillParticle bombParticleScript = bombParticle.GetComponent<BallSkillParticle>();
                bombParticleScript.Init(GamePoolManager.PoolType.ParticlePool, 4f);
            }
        });

        moveTween.OnComplete (() => {
			particle.SetActive (false);
			_collider.enabled = true;
			Singleton<GameManager>.main.ShakePhoneAndCamera ( new Camera[]{ Camera.main }, 5, new Vector3 (1, 1, 0), Vector3.up, 0.8f, 30f, 0.6f );

            moveCompleteInvoke.RestartInvoke(1f);

        });
    }

    void MoveComplete()
    {
        _animator.SetTrigger("Fire");
        Singleton<SoundManager>.main.PlaySoundCover("big missile start fire");
    }

    void StartFire()
    {
        StartCoroutine("CreateMissile");
    }

    IEnumerator CreateMissile()
    {
		while (_needCreateMissileNb > 0)
        {
			// While paused, the loop waits without spending a missile, so the count stays the
			// same.
			if (!createMissileEnabled) {
				yield return new WaitForSeconds (GameGrobal.deltaTime);
				continue;
			}
			_needCreateMissileNb --;
			Transform missile = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BallSkillEffectPool).Spawn ("Missile_Bullet", firePositionPanel.GetChild(firePositionIndex).position, Quaternion.Euler(new Vector3 (-90, 0 , 0)));
			Missile missileScript = missile.GetComponent<Missile> ();
			missileScript.Init ();

			// Cycles through firePositionPanel's children, so 3 children give the order 0,1,2,0;
			// the index is not reset between launches.
			if (++firePositionIndex >= firePositionPanel.childCount) {
				firePositionIndex = 0;
			}
            yield return new WaitForSeconds(missileInterval);
        }

        yield return new WaitForSeconds(0.5f);

        Singleton<SoundManager>.main.PlaySoundCover("big missile disapear");
        // With needCreate true, a new skill pick is scheduled along with the button cooldowns.
        Singleton<BallSkillManager>.main.StartCooling(true);
        _collider.enabled = false;
        particleSyst.SetActive(true);
		
        while (currentFadeOut>0) {
			if (createMissileEnabled) {
				// Each pass lowers the value by the frame's Time.deltaTime, clamps it to 0..1 and
				// writes it to every material; paused passes leave it unchanged.
				currentFadeOut = Mathf.Clamp01 (currentFadeOut - Time.deltaTime);
				
				for (int mi=0; mi<mats.Length; mi++) {
					mats [mi].SetFloat ("_xiosan", currentFadeOut);
				}
			}
            yield return new WaitForSeconds(GameGrobal.deltaTime);
		}

        navMeshObstacle.enabled = false;
		yield return new WaitForSeconds (1.5f);
        RemoveTimeEvent();
        particleSyst.SetActive(false);

		// Set back to fully shown so the pooled object starts opaque on its next launch, since
		// Awake reads this value only once.
		for (int mi=0; mi<mats.Length; mi++) {
			mats [mi].SetFloat ("_xiosan", 1);
		}
		currentFadeOut = 1f;
        Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BallSkillEffectPool).Despawn(transform);
	}

	public override void Pause(bool pause)
	{
        base.Pause(pause);
        createMissileEnabled = !pause;

        moveCompleteInvoke.Pause(pause);

        // Only an unfinished drop is paused or resumed.
        if (moveTween != null && !moveTween.IsComplete()) {
			if (pause) {
				moveTween.Pause ();
			}
			else{
				moveTween.Play ();
			}
		}
	}

	public override void Interrupt()
	{
		base.Interrupt ();

		// Stopping by name works because the coroutine was started with the same string.
		StopCoroutine ("CreateMissile");
		
		if(moveTween != null && !moveTween.IsComplete())
			moveTween.Kill();
        moveCompleteInvoke.CancelInvoke(false);
    }
}
