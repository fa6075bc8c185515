/*
 * Base of every part of an animal (EnemyAnimation, EnemyBlood, EnemyBody, EnemyEffect,
 * EnemyInformation, EnemyLocation, EnemyMove) and of BossAttack. It keeps whether the part is
 * paused and the time scale it runs at, which GameManager hands on through DoTimeEvent. Init clears
 * the pause but keeps the time scale: EnemyInformation.InitInfo sets the game's current scale just
 * before it calls Init.
 */
using UnityEngine;

public abstract class Enemy : MonoBehaviour, DoTimeEvent
{
    protected bool isPause;
    protected float timeScale = 1f;

    public virtual void Init()
    {
        isPause = false;
    }

    public virtual void Died()
    {

    }

    public virtual void Pause(bool pause)
    {
        isPause = pause;
    }

    public virtual void SetTimeScale(float timeScale)
    {
        this.timeScale = timeScale;
    }

    public virtual void Interrupt()
    {

    }
}
