/*
 * A cooldown button for one ball skill. BallSkillManager calls Init to set the icon and click
 * action with the mask full, then StartCooling to drain the mask. When the mask empties, the
 * button becomes usable and a pulsing tip plays until a click or a reset. A click runs the action
 * and, through the manager, stops the tip and resets every button's cooldown. The button also
 * registers for the game's pause, interrupt and time-scale events.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using PathologicalGames;
using DG.Tweening;

[DisallowMultipleComponent]
public class BallSkillButton : FB_Button, DoTimeEvent
{
	//Parameter
	[HideInInspector]
	UnityEvent activeBallSkillCall;
	public Image icon;
	public Image mask;
	Tween coolingTween;
	public Transform tipCoolingOver;
	public Image[] coolingFrame;
	Tween coolingOverScaleTween;
	DoInvoke coolingOverInvoke;
	bool skillIsActive = false;
	float toScaleValue = 3f;

	void Start()
	{
		Singleton<GameManager>.main.AddTimeEvent<BallSkillButton>(this);

		// Made once here and re-armed from the tip's scale tween, so CoolingOverTip repeats while
		// the skill stays active.
		coolingOverInvoke = new DoInvoke(this, "CoolingOverTip", 3f, false);
		skillIsActive = false;
	}

	public void Init(Sprite sprite, UnityEvent activeAction)
	{
		icon.sprite = sprite;
		activeBallSkillCall = activeAction;
		mask.fillAmount = 1f;
		buttonUseable = false;
	}

	public override void OnClick()
	{
		if (Singleton<BallState>.main.ContainState(BallStateType.Died))
			return;

		base.OnClick();

        if (activeBallSkillCall != null)
            activeBallSkillCall.Invoke();

        Singleton<QuestsManager>.main.UpdateQuest(5);
		Singleton<BallSkillManager>.main.CancelCoolingOverEffect();
		Singleton<BallSkillManager>.main.ResetCooling();
	}

	public void StartCooling()
	{
		if (Singleton<GameManager>.main.IsQuestComplete())
			return;
		// A cooldown that is already running is left alone, so repeated calls don't restart its
		// progress.
		if (coolingTween != null && coolingTween.IsPlaying())
			return;
		coolingTween = mask.DOFillAmount(0, GameGrobal.createSkillInterval);
		coolingTween.SetEase(Ease.Linear);
		coolingTween.OnComplete(() =>
		{
			skillIsActive = true;
			buttonUseable = true;
			CoolingOverTip ();
		});
	}

	public void ResetCooling()
	{
		skillIsActive = false;
		buttonUseable = false;
		coolingOverInvoke.CancelInvoke(false);
		if(coolingTween != null)
			coolingTween.Kill();
		mask.fillAmount = 1f;
	}

	public void Interrupt()
	{
		coolingTween.Interrupt();
		coolingOverScaleTween.Interrupt();
	}

	public void Pause(bool pause)
	{
		coolingTween.Pause(pause);
		coolingOverScaleTween.Pause(pause);
		coolingOverInvoke.Pause(pause);
	}

	public void CancelCoolingOverEffect()
	{
		coolingOverInvoke.CancelInvoke(false);
	}

	public void CoolingOverTip()
	{
		coolingOverScaleTween = tipCoolingOver.DOScale(toScaleValue, 1f);
		coolingOverScaleTween.SetEase(Ease.Linear);
		coolingOverScaleTween.OnComplete(() => {
			tipCoolingOver.transform.localScale = Vector3.one;
			// Loops only while skillIsActive; ResetCooling clears it and cancels the pending
			// invoke, which ends the pulse.
			if (skillIsActive)
                coolingOverInvoke.RestartInvoke(1f);
		});
		foreach (Image frame in coolingFrame)
        {
            // Frames are reset to a partly transparent white before fading, so every pulse starts
            // from the same alpha.
            frame.color = new Color(1, 1, 1, 0.54901960784313725490196078431373f);
        }
		foreach (Image frame in coolingFrame)
		{
			Tween fadeOut = frame.DOFade(0f, 0.5f);
			fadeOut.SetEase(Ease.Linear);
			fadeOut.SetDelay(0.3f);
		}
	}

	public void SetTimeScale(float timeScale)
	{
		coolingTween.SetTimeScale(timeScale);
		coolingOverScaleTween.SetTimeScale(timeScale);
	}
}
