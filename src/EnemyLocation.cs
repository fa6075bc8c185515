/*
 * Base for enemy location components. It caches the EnemyInformation, passes Init, Pause and
 * SetTimeScale to Enemy, and offers SetLocalDisplay as an empty hook for subclasses.
 */
using UnityEngine;

public abstract class EnemyLocation : Enemy
{
    protected EnemyInformation info;

    protected virtual void Awake()
    {
        info = GetComponent<EnemyInformation>();
    }

    public override void Init()
    {
        base.Init();
    }

    public override void Pause(bool pause)
    {
        base.Pause(pause);
    }

    public override void Interrupt()
    {

    }

    public override void SetTimeScale(float timeScale)
    {
        base.SetTimeScale(timeScale);
    }

    public virtual void SetLocalDisplay(bool display)
    {

    }
}
