// Stand-in for the Unity engine (UnityEngine): RectTransform and RectTransformUtility.
using System.Collections.Generic;

namespace UnityEngine
{
    // A Transform with a rectangle. The pivot sits at localPosition; anchoredPosition is the pivot's
    // offset from the anchor point in the parent's rectangle (Unity's rule), so the two are always
    // consistent. Changing anchors or size keeps the anchoredPosition of this rectangle and
    // of the rectangles below it, as Unity does.
    public class RectTransform : Transform
    {
        private Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
        private Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
        private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 anchorMin
        {
            get { return m_AnchorMin; }
            set { List<KeyValuePair<RectTransform, Vector2>> kept = Keep(); m_AnchorMin = value; Restore(kept); }
        }

        public Vector2 anchorMax
        {
            get { return m_AnchorMax; }
            set { List<KeyValuePair<RectTransform, Vector2>> kept = Keep(); m_AnchorMax = value; Restore(kept); }
        }

        public Vector2 sizeDelta
        {
            get { return m_SizeDelta; }
            set { List<KeyValuePair<RectTransform, Vector2>> kept = Keep(); m_SizeDelta = value; Restore(kept); }
        }

        public Vector2 anchoredPosition
        {
            get
            {
                Vector3 p = localPosition;
                Vector2 r = AnchorReference();
                return new Vector2(p.x - r.x, p.y - r.y);
            }
            set
            {
                Vector3 p = localPosition;
                Vector2 r = AnchorReference();
                localPosition = new Vector3(r.x + value.x, r.y + value.y, p.z);
            }
        }

        // The rectangle in this transform's own space: its pivot is at (0, 0).
        public Rect rect
        {
            get
            {
                Vector2 s = Size();
                return new Rect(-m_Pivot.x * s.x, -m_Pivot.y * s.y, s.x, s.y);
            }
        }

        private Vector2 Size()
        {
            RectTransform p = parent as RectTransform;
            Vector2 ps = p == null ? new Vector2(0f, 0f) : p.Size();
            return new Vector2(m_SizeDelta.x + ps.x * (m_AnchorMax.x - m_AnchorMin.x),
                               m_SizeDelta.y + ps.y * (m_AnchorMax.y - m_AnchorMin.y));
        }

        // The anchor point in the parent's space; with split anchors it lies between them by the pivot.
        private Vector2 AnchorReference()
        {
            RectTransform p = parent as RectTransform;
            if (p == null) return new Vector2(0f, 0f);
            Vector2 s = p.Size();
            float ax = m_AnchorMin.x + (m_AnchorMax.x - m_AnchorMin.x) * m_Pivot.x;
            float ay = m_AnchorMin.y + (m_AnchorMax.y - m_AnchorMin.y) * m_Pivot.y;
            return new Vector2(s.x * (ax - p.m_Pivot.x), s.y * (ay - p.m_Pivot.y));
        }

        private List<KeyValuePair<RectTransform, Vector2>> Keep()
        {
            List<KeyValuePair<RectTransform, Vector2>> kept = new List<KeyValuePair<RectTransform, Vector2>>();
            Collect(this, kept);
            return kept;
        }

        private static void Collect(Transform t, List<KeyValuePair<RectTransform, Vector2>> kept)
        {
            RectTransform rt = t as RectTransform;
            if (rt != null) kept.Add(new KeyValuePair<RectTransform, Vector2>(rt, rt.anchoredPosition));
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), kept);
        }

        private static void Restore(List<KeyValuePair<RectTransform, Vector2>> kept)
        {
            foreach (KeyValuePair<RectTransform, Vector2> k in kept) k.Key.anchoredPosition = k.Value;
        }

        // The rectangle's four corners in world space.
        internal Vector3[] WorldCorners()
        {
            Rect r = rect;
            Vector3[] corners = new Vector3[4];
            for (int i = 0; i < 4; i++)
            {
                float x = (i & 1) == 0 ? r.x : r.x + r.width;
                float y = (i & 2) == 0 ? r.y : r.y + r.height;
                corners[i] = TransformPoint(new Vector3(x, y, 0f));
            }
            return corners;
        }
    }

    public static class RectTransformUtility
    {
        // True when the screen point falls inside the rectangle's corners as the camera sees them
        // (with no camera, world units are screen pixels, as on an overlay canvas).
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
        {
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            foreach (Vector3 corner in rect.WorldCorners())
            {
                Vector3 p = cam != null ? cam.WorldToScreenPoint(corner) : corner;
                minX = Mathf.Min(minX, p.x); maxX = Mathf.Max(maxX, p.x);
                minY = Mathf.Min(minY, p.y); maxY = Mathf.Max(maxY, p.y);
            }
            return screenPoint.x >= minX && screenPoint.x <= maxX && screenPoint.y >= minY && screenPoint.y <= maxY;
        }
    }
}
