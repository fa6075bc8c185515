/*
 * Shows a blood percentage by rotating barCube about z: 0.5 gives 360 × 0.5 + 90 = 270 degrees.
 */
using UnityEngine;

public class PlayerBloodLittleBarCube : Singleton<PlayerBloodLittleBarCube> {
    public Transform barCube;
    private float angle = 0;

    public void BloodPercentage(float percentage) {
        angle = 360 * percentage + 90;
        barCube.localEulerAngles = new Vector3(0, 0, angle);
    }
}
