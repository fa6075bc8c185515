/*
 * Makes the deer sprint periodically. Fifteen seconds after StartMove, SetSpeed runs boostSpeed,
 * which raises the agent speed from its original value to 10 over 0.5 seconds and scales the
 * animator to match. It also schedules Rest 3.5 seconds later, which restores both speeds and sets
 * up the next 15-second wait. Disabling events stop the boost and both timers through DiedAction;
 * black-hole and dizziness effects also restore the original speeds, and recovery goes back
 * through StartMove.
 */
using UnityEngine;
using System.Collections;

public class DeerMove : NormalEnemyMove {

    float skillResetTime = 15;
    /// <summary>
    /// Never read in this class.
    /// </summary>
    float skillLastTime = 0;

    DoInvoke setSpeedInvoke;
    DoInvoke resetInvoke;

    public override void Init()
    {
        base.Init();
        // New invokes are created on every Init, after base.Init.
        setSpeedInvoke = new DoInvoke(this, "SetSpeed", skillResetTime);
        resetInvoke = new DoInvoke(this, "Rest", 3.5f);
    }

    public override void FreezeComing()
    {
        base.FreezeComing();
        DiedAction();
    }

    public override void Died()
    {
        base.Died();
        DiedAction();
    }

    void DiedAction()
    {
        // Stops the ramp mid-way; the speed stays wherever the ramp left it unless the caller
        // resets it, as BlackHoleEffect and Dizziness do.
        StopCoroutine("boostSpeed");
        setSpeedInvoke.CancelInvoke();
        resetInvoke.CancelInvoke();
    }

    protected override void StartMove()
    {
        base.StartMove();
        setSpeedInvoke.RestartInvoke();
    }

	void SetSpeed (){

        StartCoroutine("boostSpeed");
        // Rest is timed from the start of the ramp, so the 3.5 seconds include the 0.5-second
        // acceleration.
        resetInvoke.RestartInvoke();
    }


	void Rest(){
        SetAgentSpeed(GetOriginalSpeed());
        info.AnimationScript().SetAnimatorSpeed(info.AnimationScript().GetOriginalSpeed());
        // Sets up the next boost, so the sprint cycle repeats for as long as nothing cancels it.
        setSpeedInvoke.RestartInvoke();
    }

	IEnumerator boostSpeed(){

        float progress = 0;
        float startTime = 0;
        float needTime = 0.5f;

		while (progress < 1) {

            if (!isPause)
            {
                // Progress is computed before time is added, so the first step uses 0 and the loop
                // exits after the step where progress reaches 1; Mathf.Lerp clamps overshoot to
                // 10.
                progress = startTime / needTime;

                float targetValue = Mathf.Lerp(GetOriginalSpeed(), 10, progress);

                // The animator scales with the ratio of new to original speed; for example, with
                // an original speed of 4, progress 0.5 gives 7, so the animator runs at 1.75 times
                // its original speed.
                info.AnimationScript().SetAnimatorSpeed(info.AnimationScript().GetOriginalSpeed() * targetValue / GetOriginalSpeed());

                SetAgentSpeed(targetValue);

                // Paused frames skip both the update and the time gain, so a pause stretches the
                // ramp instead of skipping it.
                startTime += GameGrobal.deltaTime;
            }
            yield return new WaitForSeconds(GameGrobal.deltaTime);
		}
	}

    public override void Pause(bool pause)
    {
        base.Pause(pause);
        setSpeedInvoke.Pause(pause);
        resetInvoke.Pause(pause);
    }

    public override void Interrupt()
    {
        base.Interrupt();
        StopCoroutine("boostSpeed");
        setSpeedInvoke.CancelInvoke();
        resetInvoke.CancelInvoke();
    }

    public override void SetTimeScale(float timeScale)
    {
        base.SetTimeScale(timeScale);
    }

    public override void TornadoComing()
    {
        base.TornadoComing();
        DiedAction();
    }

    public override void BlackHoleEffect()
    {
        base.BlackHoleEffect();
        DiedAction();
        // Restores normal agent and animator speeds in case the effect hit in the middle of a
        // sprint.
        SetAgentSpeed(GetOriginalSpeed());
        info.AnimationScript().SetAnimatorSpeed(info.AnimationScript().GetOriginalSpeed());
    }

    public override void BlackHoleDisapper()
    {
        // Only a living deer restarts its movement and its boost timer.
        if (!info.IsDied())
        {
            base.BlackHoleDisapper();
            StartMove();
        }
    }

    public override void Dizziness()
    {
        base.Dizziness();
        DiedAction();
        SetAgentSpeed(GetOriginalSpeed());
        info.AnimationScript().SetAnimatorSpeed(info.AnimationScript().GetOriginalSpeed());
    }

    public override void DizzinessOver()
    {
        if (!info.IsDied())
        {
            base.DizzinessOver();
            StartMove();
        }
    }
}
