/*
 * Turns the minimap player arrow every frame to match the ball's facing direction, flattened onto
 * the ground plane.
 */
using System;
using UnityEngine;

public class MapPlayerIconDir : Singleton<MapPlayerIconDir>
{
    public Transform _tra;

    private Quaternion _offset;

    private Vector3 lookV3;

    private void Start()
    {
        _offset = Quaternion.Euler(new Vector3(90f, 0f, 0f));
        _tra = transform;
    }

    private void Update()
    {
        if (Singleton<GameManager>.main.ballInformation != null)
        {
            lookV3 = Helper.ResetVector3Y(Singleton<GameManager>.main.ballInformation.ballMove.GetFaceDirection(), 0f);
            // A zero vector is skipped because LookRotation needs a direction.
            if (!lookV3.Equals(Vector3.zero))
            {
                // The 90 degree X tilt is applied in the arrow's local frame after the facing
                // rotation.
                _tra.rotation = Quaternion.LookRotation(lookV3) * _offset;
            }
        }
    }
}
