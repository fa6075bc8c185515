/*
 * Bear body init makes the rigidbody kinematic and skips the base init.
 */
using UnityEngine;

public class BearBody : NormalEnemyBody
{

    public override void Init()
    {
        _rigidbody.isKinematic = true;
    }

}
