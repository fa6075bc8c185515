/*
 * Sets an orthographic camera's size so that the screen shows a height in pixels picked from two
 * reference resolutions, 1280x720 and 1024x768. Both are swapped to portrait when orientation is
 * VERTICAL, and Start does this swap before sizing so that setCameraHeight sees the right
 * orientation.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour {
    private Camera cam;
    public CAMERA_ORIENTATION orientation;
    private Vector2 resolution169 = new Vector2(1280, 720);
    private Vector2 resolution43 = new Vector2(1024, 768);
    private float pixelsToUnit = 100;

    void Start() {
        if (orientation == CAMERA_ORIENTATION.VERTICAL)
        {
            resolution169 = new Vector2(resolution169.y, resolution169.x);
            resolution43 = new Vector2(resolution43.y, resolution43.x);
        }
        cam = GetComponent<Camera>();
        force2Dcamera();
        setCameraHeight();
    }

    public void force2Dcamera() {
    }

    public void setCameraHeight() {
        float width = Screen.width;
        float height = Screen.height;
        float ratio = width / height;


        float minX = Mathf.Min(resolution169.x, resolution43.x);
        float minY = Mathf.Min(resolution169.y, resolution43.y);

        float maxX = Mathf.Max(resolution169.x, resolution43.x);
        float maxY = Mathf.Max(resolution169.y, resolution43.y);

        float newHeight, newWidth;

        // Ratios are compared as two-decimal strings: 1920x1080 gives "1.78", which matches 16/9,
        // so the height becomes 720.
        if (ratio.ToString("#0.00") == (orientation == CAMERA_ORIENTATION.HORIZONTAL ? 16f / 9 : 9f / 16f).ToString("#0.00"))
        {
            newHeight = resolution169.y;
        }
        else if (ratio.ToString("#0.00") == (orientation == CAMERA_ORIENTATION.HORIZONTAL ? 4f / 3 : 3f / 4).ToString("#0.00"))
        {
            newHeight = resolution43.y;
        }
        else
        {
            // Other ratios try each reference edge in turn and keep the first whose derived edge
            // stays between the two references. At 1280x800 (ratio 1.6), height 720 gives width
            // 1152, which lies inside 1024 to 1280, so 720 is kept. If no edge fits, a warning is
            // logged and minY is used.
            newHeight = minY;
            newWidth = minY * ratio;

            if (newWidth < minX || newWidth > maxX) {
                newHeight = maxY;
                newWidth = maxY * ratio;
                if (newWidth < minX || newWidth > maxX) {
                    newHeight = minX / ratio;
                    newWidth = minX;
                    if (newHeight < minY || newHeight > maxY) {
                        newHeight = maxX / ratio;
                        newWidth = maxX;
                        if (newHeight < minY || newHeight > maxY) {
                            Debug.LogWarning("Ratio unsupported");
                            newHeight = minY;
                        }
                    }
                }
            }
        }

        // orthographicSize is half the visible height in world units, so 720 pixels at 100 per
        // unit gives 3.6.
        cam.orthographicSize = newHeight / pixelsToUnit / 2;
    }
}
