/*
 * Health skill. Launching adds the Health ball state and invincibility. Health passes plusNb
 * straight to the ball's SetBlood. InterruptSkill clears the state and reports whether it was set.
 */
using UnityEngine;

public class HealthManager : Singleton<HealthManager>
{

	public void LaunchHealth () {
		BallState.main.AddState (BallStateType.Health);
		BallSkillManager.main.ActiveInvincible ();
	}

	public void Health (int plusNb, bool interrupt) {
		GameManager.main.ballInformation.SetBlood (plusNb, string.Empty);
	}

	public bool InterruptSkill () {
		bool result = BallState.main.ContainState (BallStateType.Health);
		BallState.main.RemoveState (BallStateType.Health);
		return result;
	}

}
