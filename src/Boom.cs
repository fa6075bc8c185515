/*
 * A timed bomb. On enable it plays its show animation and a looping sound, spawns a countdown tip
 * that follows it, and schedules a close-up camera one second before the explosion at boomTime.
 * ShakeBoom keeps raising the animator speed until the blast. Explosion shakes both cameras,
 * spawns a BoomItem blast on the ground and an explosion particle tied to the close-up camera,
 * then unregisters and despawns. MiniCamera must run before Explosion, because Explosion reads the
 * camera that MiniCamera creates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;
using DG.Tweening;

public class Boom : BallSkill
{
	public Transform followPosition;
	public Transform cameraPosition;
    public AudioSource audioSource;

    Animator _animator;
    BoomTimeTip timeTipScript;
    string miniCameraName;
    Transform miniCamera;
    float _animationPlaySpeed;
    DoInvoke createCameraInvoke;
    DoInvoke createExplosionInvoke;

    bool isPause;

    protected override void Awake()
    {
        base.Awake();
        _animator = GetComponentInChildren<Animator>();
    }

    void OnEnable()
    {
        base.Init();
        AddTimeEvent();
        _animator.SetTrigger("Show");
        _animator.speed = 1;
        isPause = false;
        _animationPlaySpeed = _animator.speed;

        // The name carries GetSpecialName's value at enable time, and MiniCamera uses it for the
        // new camera.
        miniCameraName = string.Format("MiniCamera_{0}", Singleton<GameManager>.main.GetSpecialName());

        // Only a source that is playing gets registered as a loop; Explosion removes it again.
        if (Singleton<SoundManager>.main.GetSoundEnabled())
        {
            audioSource.Play();
            Singleton<SoundManager>.main.AddLoopAudioSource(audioSource);
        }

        SpawnPool sp = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.UIEffectPool);
        Transform timeTip = sp.Spawn("BoomTimeTip", Singleton<GameSceneUI>.main.UI3DPanret);
        timeTip.localScale = Vector3.one;
        timeTipScript = timeTip.GetComponent<BoomTimeTip>();
        timeTipScript.followTarget = followPosition;

        // The camera call comes 1 second before the explosion; with boomTime 5, they run at 4 and
        // 5 seconds.
        createCameraInvoke = new DoInvoke(this, "MiniCamera", GameGrobal.boomTime - 1f, true);

        createExplosionInvoke = new DoInvoke(this, "Explosion", GameGrobal.boomTime, true);

        StartCoroutine("ShakeBoom");
    }

	IEnumerator ShakeBoom()
	{
        float addtive = 0.5f;

        while (true)
        {
            if (!isPause)
            {
                // Speed rises by 0.5 each pass while unpaused, so after 4 passes it is 3; the
                // recorded value is what Pause restores.
                _animator.speed += addtive;
                _animationPlaySpeed = _animator.speed;
            }

            yield return new WaitForSeconds(GameGrobal.deltaTime);
        }
    }
    
    void MiniCamera()
    {
		Singleton<GameSceneUI>.main.boomMiniCamera.SetActive (true);
        miniCamera = Singleton<GameCamera>.main.NewMiniCamera (miniCameraName, cameraPosition.position, transform.position);

		miniCamera.GetComponent<Xray> ().ball = gameObject;

		Singleton<GameCamera>.main.AddRendererCamera (miniCamera.GetComponent<Camera> ());
    }

	void Explosion()
    {
        audioSource.Pause();
        Singleton<SoundManager>.main.RemoveLoopAudioSource(audioSource);
        Singleton<SoundManager>.main.PlaySoundCover("boom explosion");

        Singleton<GameManager>.main.ShakePhoneAndCamera ( new Camera[]{ miniCamera.GetComponent<Camera> () }, 5, Vector3.one, Vector3.up, 1f, 20f, 0.4f );
        Singleton<GameManager>.main.ShakePhoneAndCamera ( new Camera[]{ Camera.main }, 5, Vector3.one, Vector3.up, 1f, 20f, 0.4f );

        SpawnPool sp = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BallSkillEffectPool);
        // Raycasts down from 10 above the bomb and places the blast 0.5 above the ground hit.
        sp.Spawn ("BoomItem", Helper.GetRaycastPoint (transform.position + Vector3.up * 10f, Vector3.down, 9) + Vector3.up * 0.5f, Quaternion.identity);

        SpawnPool tresurePool = Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.ParticlePool);
        Transform explosionParticle = tresurePool.Spawn("Tressure Boom", transform.position, Quaternion.identity);
        BallSkillParticleBoom explosionParticleScript = explosionParticle.GetComponent<BallSkillParticleBoom>();
        explosionParticleScript.Init(GamePoolManager.PoolType.ParticlePool, 5f, miniCamera);
        
        StopCoroutine("ShakeBoom");
        RemoveTimeEvent();
        // Despawned after a 0.1-second delay rather than at once.
        Singleton<GamePoolManager>.main.GetPool(GamePoolManager.PoolType.BallSkillEffectPool).Despawn(transform,0.1f);
	}

    public override void Pause(bool pause)
    {
        base.Pause(pause);
        isPause = pause;
        createCameraInvoke.Pause(pause);
        createExplosionInvoke.Pause(pause);
        timeTipScript.Pause(pause);
		// Paused speed is a tiny positive value. Because ShakeBoom records speed only while
		// unpaused, resuming restores the last real speed.
		_animator.speed = pause ? 0.000001f : _animationPlaySpeed;
	    audioSource.Pause(pause);
    }

    public override void Interrupt()
    {
        base.Interrupt();
        audioSource.Pause();
        createCameraInvoke.CancelInvoke(false);
        createExplosionInvoke.CancelInvoke(false);
        timeTipScript.Interrupt();
        _animator.enabled = false;
	}
}
