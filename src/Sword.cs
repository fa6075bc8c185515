/*
 * One blade of the sword skill, a child of SwordItem's sword panel. SwordItem keeps its colliders
 * off while the blades rise and circle the ball, and turns them on when the blades fly out.
 */
using UnityEngine;

public class Sword : MonoBehaviour
{
    public void SetColliderEnabled(bool enabled)
    {
        foreach (Collider collider in GetComponents<Collider>())
        {
            collider.enabled = enabled;
        }
    }
}
