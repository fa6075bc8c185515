/*
 * Makes decorations between this object and the ball see-through. Each physics step it raycasts
 * toward the ball and swaps a newly hit renderer's material for its alpha counterpart. It swaps
 * the previous renderer back when the hit changes or is lost. normalMaterials and alphaMaterials
 * are paired by index.
 */
using UnityEngine;
using System;

public class Xray : MonoBehaviour {
    public GameObject ball;
    public LayerMask decorationsLayer;
    public Material[] normalMaterials;
    public Material[] alphaMaterials;
    public RaycastHit oldHit;
    public RaycastHit newHit;
    public bool isHidden = false;
    public MeshRenderer oldMR;
    public MeshRenderer newMR;
    int i = 0;

    void FixedUpdate() {
        if (!ball) {
            return;
        }
        float dis = Vector3.Distance(transform.position, ball.transform.position);

        // The ray runs along transform.forward for the distance to the ball, so only decorations
        // nearer than the ball count; the result arrives through newHit.
        if (Physics.Raycast(transform.position, transform.forward, out newHit, dis, decorationsLayer.value)) {
        }

        if (oldHit.transform && isHidden) {
            if (!newHit.transform || newHit.transform != oldHit.transform) {
                for (i = 0; i < alphaMaterials.Length; i++) {
                    // Names are matched with Contains because reading .material yields an instance
                    // whose name carries an " (Instance)" suffix.
                    if (oldMR.material.name.Contains(alphaMaterials[i].name)) {
                        isHidden = false;
                        oldMR.material = normalMaterials[i];
                        break;
                    }
                }
            }
        }
        if (newHit.transform) {
            if (!oldHit.transform || newHit.transform != oldHit.transform) {
                // Objects whose names contain Gold, Snow, Treasure or Obstacle are never made
                // transparent here.
                if (!newHit.transform.name.Contains("Gold") && !newHit.transform.name.Contains("Snow") && !newHit.transform.name.Contains("Treasure") && !newHit.transform.name.Contains("Obstacle")) {
                    newMR = newHit.transform.gameObject.GetComponent<MeshRenderer>();
                    for (i = 0; i < normalMaterials.Length; i++) {
                        if (newMR.material.name.Contains(normalMaterials[i].name)) {
                            isHidden = true;
                            newMR.material = alphaMaterials[i];
                            break;
                        }
                    }
                }
            }
        }
        oldHit = newHit;
        oldMR = newMR;
        // Clearing newHit makes a missed ray on the next step read as no hit.
        newHit = new RaycastHit();

    }

    /// <summary>
    /// reset the material
    /// </summary>
    public void ResetNormalMaterial() {
        for (i = 0; i < alphaMaterials.Length; i++) {
            if (oldMR && oldMR.material.name.Contains(alphaMaterials[i].name)) {
                isHidden = false;
                oldMR.material = normalMaterials[i];
                break;
            }
        }
    }
}
