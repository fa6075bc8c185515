/*
 * The police skill's growing trigger volume. While it overlaps a Normal_Enemy or Boss, it passes
 * that object to PoliceManager. The empty ScaleUpOver override means nothing happens when growth
 * ends.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.Events;

public class Police : BallSkillSizeChangeBall {

	private void OnTriggerStay(Collider collider) {
		if (collider.tag.Equals ("Normal_Enemy") || collider.tag.Equals ("Boss")) {
			PoliceManager.main.EnemyEnter (collider.gameObject);
		}
	}

	public override void ScaleUpOver () {
	}
}
