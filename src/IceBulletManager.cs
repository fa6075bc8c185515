/*
 * Fires a stream of ice bullets for GameGrobal.iceBulletTime. LaunchIceBullet restarts the stop
 * timer, shows firePanel and starts IFire. IFire spawns pooled bullets at firePanel, aimed along
 * the ball's facing direction, and launches each with an impulse. StopFire ends the loop when the
 * timer fires.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IceBulletManager : Singleton<IceBulletManager> 
{
	public Transform firePanel;

	DoInvoke stopFireInvoke;

	public float bulletDespwanTime = 2f;
	private float createBulletInterval = 0.3f;

	float bulletForce = 18f;

	private void Start () {
		stopFireInvoke = new DoInvoke (this, "StopFire", GameGrobal.iceBulletTime, false, 1f);
	}

	public void LaunchIceBullet () {
		stopFireInvoke.RestartInvoke();
		firePanel.gameObject.SetActive (true);
		// It is started by name because StopCoroutine("IFire") only stops coroutines started with
		// the string overload. A loop still running from an earlier launch is stopped first.
		StopCoroutine ("IFire");
		StartCoroutine ("IFire");
	}

	private void StopFire () {
		StopCoroutine ("IFire");
	}

	IEnumerator IFire () {
		// Starting at 0 lets the first bullet go out on the first pass.
		float lastCreateTime = 0;

		while(true) {
			// 发射子弹
			if (Time.time - lastCreateTime > createBulletInterval) {
				lastCreateTime = Time.time;

				Vector3 firePanelDirection = GameManager.main.ballInformation.ballMove.GetFaceDirection();
				Quaternion fireQuaternion = Quaternion.LookRotation (firePanelDirection);
				Transform iceBulletTemp = GamePoolManager.main.GetPool(GamePoolManager.PoolType.BallSkillEffectPool).Spawn("Ice Bullet", firePanel.position, fireQuaternion);
				Rigidbody iceBulletRigidbody = iceBulletTemp.GetComponent<Rigidbody> ();

				// A pooled body may keep its old velocity, so it is zeroed first. That way every
				// bullet starts with the same speed, 18 divided by its mass.
				iceBulletRigidbody.velocity = Vector3.zero;
				iceBulletRigidbody.AddForce(firePanelDirection * bulletForce, ForceMode.Impulse);

				IceBullet iceBulletScript = iceBulletTemp.GetComponent<IceBullet> ();
				iceBulletScript.Fire ();
			}

			yield return new WaitForSeconds(GameGrobal.deltaTime);
		}
	}
}
