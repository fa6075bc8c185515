/*
 * While enabled, shows frozen particles. Five seconds after each enable, it hides them and
 * despawns itself into the ball skill effect pool.
 */
using UnityEngine;

public class FrozenCube : MonoBehaviour 
{

	public GameObject frozenParticle;

	DoInvoke frozenOverInvoke;

	private void Awake () {
		// This is built in Awake because OnEnable runs right after Awake, before Start, and needs
		// this invoke.
		frozenOverInvoke = new DoInvoke (this, "FrozenOver", 5f, false, 1f);
	}

	private void OnEnable () {
		frozenParticle.SetActive (true);
		frozenOverInvoke.RestartInvoke ();
	}

	private void FrozenOver () {
		frozenParticle.SetActive (false);
		GamePoolManager.main.GetPool (GamePoolManager.PoolType.BallSkillEffectPool).Despawn (transform);
	}

}
