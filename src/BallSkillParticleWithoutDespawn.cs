/*
 * A variant whose Pause and Interrupt act only on its particle systems, leaving out the base
 * despawn timer, the animators and the BallSkill handling.
 */
using UnityEngine;

public class BallSkillParticleWithoutDespawn : BallSkillParticle
{
    public override void Pause(bool pause)
    {
        foreach (ParticleSystem item in particleList)
        {
            if (pause)
            {
                item.Pause();
            }
            else
            {
                item.Play();
            }
        }
    }

    public override void Interrupt()
    {
        RemoveTimeEvent();

        foreach (ParticleSystem item in particleList)
        {
            item.Pause();
        }
    }
}
