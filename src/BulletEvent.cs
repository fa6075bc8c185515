/*
 * Dispatches trigger contact, by the collider's tag, to empty virtual hooks for road, wall, rock
 * and the snow ball. OnTriggerStay runs every physics step during an overlap, so a hook can fire
 * repeatedly.
 */
using UnityEngine;

public class BulletEvent : MonoBehaviour
{
    void OnTriggerStay(Collider collider)
    {
        if (collider.tag.Equals("Road"))
        {
            HitRoad();
        }
        else if (collider.tag.Equals("Wall"))
        {
            HitWall();
        }
        else if (collider.tag.Equals("Rock"))
        {
            HitRock();
        }
        else if (collider.tag.Equals("Snow Ball"))
        {
            HitBall();
        }
    }

    public virtual void HitRoad()
    {

    }

    public virtual void HitWall()
    {

    }

    public virtual void HitRock()
    {

    }

    public virtual void HitBall()
    {

    }
}
