/*
 * Base for pooled skill effects that join the GameManager's time-event list: AddTimeEvent and
 * RemoveTimeEvent register and unregister it, Init clears the pause flag, and Pause passes the
 * state to every nested BallSkill in selfParticles.
 */
using PathologicalGames;
using UnityEngine;

public class BallSkill : MonoBehaviour, DoTimeEvent
{
    public BallSkill[] selfParticles;
    protected bool hasParticle;
	protected bool _pause;

    protected virtual void Awake()
    {
        
    }

	public virtual void Init()
	{
		_pause = false;
	}

	public virtual void Pause(bool pause)
	{
        _pause = pause;
        foreach (BallSkill particle in selfParticles)
            particle.Pause(pause);
	}

	public virtual void Interrupt()
	{
		// Only the children are paused; _pause on this object is left unchanged.
		foreach (BallSkill particle in selfParticles)
			particle.Pause(true);
	}

    public void AddTimeEvent()
    {
        Singleton<GameManager>.main.AddTimeEvent<BallSkill>(this);
    }

    public void RemoveTimeEvent()
    {
        Singleton<GameManager>.main.RemoveTimeEvent<BallSkill>(this);
    }

    public void SetTimeScale(float timeScale)
    {
        
    }
}
