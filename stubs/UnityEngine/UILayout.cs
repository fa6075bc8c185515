// Stand-in for the Unity engine (UnityEngine, UnityEngine.UI): Canvas, RectOffset and GridLayoutGroup; they hold their settings and lay nothing out.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        // Distance from the camera at which a camera-space canvas sits (Unity's default 100).
        public float planeDistance = 100f;
    }

    public class RectOffset
    {
        public int left;
        public int right;
    }
}

namespace UnityEngine.UI
{
    public class GridLayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
        public Vector2 cellSize = new Vector2(100f, 100f);
        public Vector2 spacing = new Vector2(0f, 0f);
    }
}
