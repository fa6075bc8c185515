// Stand-in for the Unity engine (UnityEngine): Camera (real projection maths from its transform) and Screen; nothing is drawn.
namespace UnityEngine
{
    public class Camera : Behaviour
    {
        // Inspector values (Unity's defaults).
        public bool orthographic;
        public float fieldOfView = 60f;
        public float orthographicSize = 5f;
        public float nearClipPlane = 0.3f;
        public int cullingMask = -1;
        public RenderTexture targetTexture;

        private bool _hasPixelRect;
        private Rect _pixelRect;

        // The first live camera tagged "MainCamera", or null.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera != null && camera.isActiveAndEnabled && camera.CompareTag("MainCamera"))
                        return camera;
                }
                return null;
            }
        }

        // Where the camera draws on the screen, in pixels; the whole screen unless set.
        public Rect pixelRect
        {
            get { return _hasPixelRect ? _pixelRect : new Rect(0f, 0f, Screen.width, Screen.height); }
            set { _pixelRect = value; _hasPixelRect = true; }
        }

        // Nothing is drawn.
        public void Render() { }

        // Half the view's height and width at one unit in front of the camera (perspective),
        // or in world units (orthographic).
        private void HalfExtents(out float halfWidth, out float halfHeight)
        {
            Rect r = pixelRect;
            float aspect = r.height > 0f ? r.width / r.height : 1f;
            halfHeight = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            halfWidth = halfHeight * aspect;
        }

        // x, y in pixels from the bottom-left of pixelRect; z is the distance in front of the camera in world units.
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 local = Quaternion.Inverse(t.rotation) * (position - t.position);
            float halfWidth, halfHeight;
            HalfExtents(out halfWidth, out halfHeight);
            float nx, ny;
            if (orthographic)
            {
                nx = local.x / halfWidth;
                ny = local.y / halfHeight;
            }
            else
            {
                float z = Mathf.Abs(local.z) < 1e-6f ? 1e-6f : local.z;
                nx = local.x / (halfWidth * z);
                ny = local.y / (halfHeight * z);
            }
            Rect r = pixelRect;
            return new Vector3(r.x + (nx + 1f) * 0.5f * r.width, r.y + (ny + 1f) * 0.5f * r.height, local.z);
        }

        // position.z is the distance in front of the camera in world units.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Rect r = pixelRect;
            float nx = r.width > 0f ? (position.x - r.x) / r.width * 2f - 1f : 0f;
            float ny = r.height > 0f ? (position.y - r.y) / r.height * 2f - 1f : 0f;
            float halfWidth, halfHeight;
            HalfExtents(out halfWidth, out halfHeight);
            float z = position.z;
            Vector3 local = orthographic
                ? new Vector3(nx * halfWidth, ny * halfHeight, z)
                : new Vector3(nx * halfWidth * z, ny * halfHeight * z, z);
            Transform t = transform;
            return t.position + t.rotation * local;
        }

        // A ray from the near plane through the screen point.
        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Transform t = transform;
            Vector3 direction = orthographic ? t.rotation * Vector3.forward : (origin - t.position).normalized;
            return new Ray(origin, direction);
        }
    }

    public static class Screen
    {
        // A fixed landscape phone screen; SetResolution changes it.
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static float dpi { get { return 160f; } }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
