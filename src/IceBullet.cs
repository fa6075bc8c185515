/*
 * A pooled ice bullet. Fire sets up its despawn after IceBulletManager.main.bulletDespwanTime.
 * InterruptSkill cancels that and returns the bullet to the pool at once.
 */
using UnityEngine;

public  class IceBullet : MonoBehaviour 
{
	DoInvoke despawnInvoke;

	public void Fire () {
		despawnInvoke = new DoInvoke (this, "Despawn", IceBulletManager.main.bulletDespwanTime, true, 1f);
	}

	public void InterruptSkill () {
		despawnInvoke.CancelInvoke ();
		Despawn ();
	}

	private void Despawn () {
		GamePoolManager.main.GetPool (GamePoolManager.PoolType.BallSkillEffectPool).Despawn (transform);
	}


}
