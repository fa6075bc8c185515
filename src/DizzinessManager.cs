/*
 * Spawns the pooled "Dizziness" effect at the ball's current position. The spawned object's
 * OnEnable drives the burst, and the manager only keeps its script.
 */
using UnityEngine;

public class DizzinessManager : Singleton<DizzinessManager>
{
	Dizziness dizzinessScirpt;

	public void LaunchDizziness () {
		Transform dizzinessTemp = GamePoolManager.main.GetPool (GamePoolManager.PoolType.BallSkillEffectPool).Spawn ("Dizziness", GameManager.main.ballInformation.GetPosition(), Quaternion.identity);
		dizzinessScirpt = dizzinessTemp.GetComponent<Dizziness> ();
	}
}
