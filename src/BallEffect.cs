/*
 * The ball's invincibility. Invincible adds the Invincible state, shows GameManager's invincible
 * particle and (re)starts a DoInvoke of GameGrobal.invincibleTime that ends it. RemoveInvincible
 * ends it at once and with it the Health skill, which lasts as long as the invincibility, and starts
 * the skill buttons cooling again as the end of every other skill does.
 * InvincibleDurationPause pauses the countdown, or resumes it when it is paused (the settings panel
 * calls it on opening and on closing).
 */
using UnityEngine;

public class BallEffect : MonoBehaviour
{
    private DoInvoke invincibleInvoke;

    void Awake()
    {
        invincibleInvoke = new DoInvoke(this, "RemoveInvincible", GameGrobal.invincibleTime, false);
    }

    public void Invincible()
    {
        Singleton<BallState>.main.AddState(BallStateType.Invincible);
        SetParticleActive(true);
        invincibleInvoke.doInvokeTime = GameGrobal.invincibleTime;
        invincibleInvoke.RestartInvoke();
    }

    public void RemoveInvincible()
    {
        invincibleInvoke.CancelInvoke();
        Singleton<BallState>.main.RemoveState(BallStateType.Invincible);
        SetParticleActive(false);
        Singleton<HealthManager>.main.InterruptSkill();
        // As every other skill's end does, the end of invincibility starts the skill buttons cooling again.
        Singleton<BallSkillManager>.main.StartCooling(true);
    }

    public void InvincibleDurationPause()
    {
        invincibleInvoke.TogglePause();
    }

    void SetParticleActive(bool active)
    {
        Singleton<GameManager>.main.ballInvincibleParticle.SetActive(active);
    }
}
