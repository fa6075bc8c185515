/*
 * Gathers the particle systems under this object and registers with the GameManager's time events,
 * so game pauses reach them. Pause pauses or replays every system, Interrupt unregisters and
 * leaves them paused, and time scale changes are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleTimeEvent : MonoBehaviour, DoTimeEvent
{
    public List<ParticleSystem> particleList = new List<ParticleSystem>();

    // Use this for initialization
    void Start ()
    {
        // AddRange appends, so systems already assigned in the inspector stay in the list next to
        // the ones collected here.
        particleList.AddRange(Helper.GetAllChildComponent<ParticleSystem>(transform, false));
        Singleton<GameManager>.main.AddTimeEvent<ParticleTimeEvent>(this);

    }

    
    public void Pause(bool pause)
    {
        foreach (var p in particleList)
        {
            if (pause)
            {
                p.Pause();
            }
            else
            {
                p.Play();
            }
        }
    }

    public void Interrupt()
    {
        Singleton<GameManager>.main.RemoveTimeEvent<ParticleTimeEvent>(this);
        foreach(var p in particleList)
        {
            p.Pause();
        }
    }

    public void SetTimeScale(float timeScale)
    {
    }
}
