/*
 * Snaps the object once, at Awake, to the point that Helper.GetRaycastPoint finds below it, then
 * raises it by height.
 */
using UnityEngine;

public class PointAutoSetHeight : MonoBehaviour
{
    public float height;

    private void Awake()
    {
        transform.position = Helper.GetRaycastPoint(transform.position, Vector3.down, 9) + (Vector3.up * height);
    }
}
