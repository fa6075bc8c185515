/*
 * Hides the local display, shadow and minimap icon after the base init shows them.
 */
using UnityEngine;

public class BearLocation : NormalEnemyLocation
{
    public override void Init()
    {
        base.Init();
        SetLocalDisplay(false);
    }
}
