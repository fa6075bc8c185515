// Stand-in for the Unity engine (UnityEngine.UI): Selectable, Button, Toggle, InputField and ScrollRect; they hold values and raise their events.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;

        private Image m_Image;

        // The control's picture; unless set, the Image on the same object (what the Unity editor assigns).
        public Image image
        {
            get
            {
                if (m_Image == null) m_Image = GetComponent<Image>();
                return m_Image;
            }
            set { m_Image = value; }
        }

        // Unity: a control answers the pointer only while it is active, enabled and interactable.
        internal bool Answers() { return isActiveAndEnabled && interactable; }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public UnityEvent onClick = new UnityEvent();

        public void OnPointerClick(PointerEventData eventData)
        {
            if (Answers()) onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        private bool m_IsOn;

        // Setting a different value raises onValueChanged with it.
        public bool isOn
        {
            get { return m_IsOn; }
            set
            {
                if (m_IsOn == value) return;
                m_IsOn = value;
                onValueChanged.Invoke(value);
            }
        }

        // A click flips the toggle.
        public void OnPointerClick(PointerEventData eventData)
        {
            if (Answers()) isOn = !isOn;
        }
    }

    public class InputField : Selectable
    {
        public Graphic placeholder;

        public UnityEvent<string> onValueChanged = new UnityEvent<string>();

        private string m_Text = "";

        // Setting a different value raises onValueChanged with it.
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (m_Text == v) return;
                m_Text = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    // Dragging moves the content by the pointer's travel in screen pixels (along the allowed axes).
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public Vector2 velocity;

        private bool m_Dragging;
        private Vector2 m_PointerStart;
        private Vector2 m_ContentStart;

        // 0 when the content's left edge meets the view's left edge, 1 when the right edges meet
        // (Unity's formula; content no wider than the view gives 0 or 1).
        public float horizontalNormalizedPosition
        {
            get
            {
                if (content == null) return 0f;
                RectTransform view = viewport != null ? viewport : transform as RectTransform;
                if (view == null) return 0f;
                float cMin, cMax, vMin, vMax;
                XRange(content, out cMin, out cMax);
                XRange(view, out vMin, out vMax);
                if (cMax - cMin <= vMax - vMin) return vMin > cMin ? 1f : 0f;
                return (vMin - cMin) / ((cMax - cMin) - (vMax - vMin));
            }
        }

        private static void XRange(RectTransform rt, out float min, out float max)
        {
            min = float.MaxValue;
            max = float.MinValue;
            foreach (Vector3 c in rt.WorldCorners())
            {
                min = Mathf.Min(min, c.x);
                max = Mathf.Max(max, c.x);
            }
        }

        public virtual void OnBeginDrag(PointerEventData eventData)
        {
            if (!isActiveAndEnabled || content == null) return;
            m_Dragging = true;
            m_PointerStart = eventData.position;
            m_ContentStart = content.anchoredPosition;
        }

        public virtual void OnDrag(PointerEventData eventData)
        {
            if (!m_Dragging || !isActiveAndEnabled || content == null) return;
            Vector2 p = content.anchoredPosition;
            if (horizontal) p.x = m_ContentStart.x + eventData.position.x - m_PointerStart.x;
            if (vertical) p.y = m_ContentStart.y + eventData.position.y - m_PointerStart.y;
            content.anchoredPosition = p;
        }

        public virtual void OnEndDrag(PointerEventData eventData)
        {
            m_Dragging = false;
        }
    }
}
