/*
 * Keeps a shadow under its target at the shadow's starting height, offset by xOffset and zOffset,
 * and shrinks it as the target rises.
 */
using UnityEngine;

public class Shadow : MonoBehaviour {
    public Transform target;

    private Vector3 originalPosition;

    private Vector3 originalScale;

    private float originalDistance;


    public float xOffset;
    public float zOffset;

    public float scaleFactor = 0.2f;

    private Transform tran;

    private float currentDistance;

    float scaleUnit = 1;

    private Vector3 toScale;

	// Use this for initialization
	void Start () {

        tran = transform;

        originalPosition = tran.position;

        originalScale = tran.localScale;
        // The starting vertical gap is the reference height for the shrink ratio.
        originalDistance = Mathf.Abs(tran.position.y - target.position.y);
	}
	
	// Update is called once per frame
	void Update () {
        tran.position = new Vector3(target.position.x + xOffset, originalPosition.y, target.position.z + zOffset);

        currentDistance = target.position.y - tran.position.y;

        // A target below the shadow counts as zero height, which keeps the original scale.
        if(currentDistance < 0)
        {
            currentDistance = 0;
        }
        // Each axis shrinks by (height / starting gap) * scaleFactor: with a gap of 2, a
        // scaleFactor of 0.2 and the target 4 above, every axis loses 0.4. Negative components are
        // clamped to zero, so the shadow vanishes rather than flips.
        toScale = (originalScale - (Vector3.one * (currentDistance / originalDistance) * scaleFactor));
        if (toScale.x < 0)
        {
            toScale.x = 0;
        }
        if (toScale.y < 0)
        {
            toScale.y = 0;
        }
        if (toScale.z < 0)
        {
            toScale.z = 0;
        }

        tran.localScale = toScale;

        
    }
}
