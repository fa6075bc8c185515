/*
 * A pooled stun burst: every time it is enabled it registers for time events and starts growing.
 * When growth finishes it unregisters and returns itself to the pool named by poolType.
 */
using UnityEngine;

public class Dizziness : BallSkillSizeChangeBall {

	public Transform _tra;

	protected override void OnEnable () {
		base.OnEnable ();

		AddTimeEvent ();
		SizeUp ();
	}

	public override void ScaleUpOver () {
		base.ScaleUpOver ();

		RemoveTimeEvent ();
		GamePoolManager.main.GetPool (poolType).Despawn (_tra);
	}
		
}
