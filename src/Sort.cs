/*
 * Two comparers that order Transforms or GameObjects by straight-line distance from a point fixed
 * at construction, nearest first, for use with List.Sort or similar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//排序
public class SortDistance : IComparer<Transform>
{
    Vector3 originalPosition;
    public SortDistance(Vector3 originalPosition)
    {
        this.originalPosition = originalPosition;
    }
    public int Compare(Transform x, Transform y)
    {
        // Ascending order: with the origin at zero, objects at distances 3 and 1 sort as 1 then 3,
        // and equal distances compare as 0.
        return Vector3.Distance(x.position, originalPosition).CompareTo(Vector3.Distance(y.position, originalPosition));
    }
}
/// <summary>
/// gameobject类型排序
/// </summary>
public class SortGameDistance : IComparer<GameObject>
{
    Vector3 originalPosition;
    public SortGameDistance(Vector3 originalPosition)
    {
        this.originalPosition = originalPosition;
    }
    public int Compare(GameObject x, GameObject y)
    {
        return Vector3.Distance(x.transform.position, originalPosition).CompareTo(Vector3.Distance(y.transform.position, originalPosition));
    }
}
