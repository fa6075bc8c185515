// Stand-in for the Unity engine (UnityEngine.UI): Graphic, Text and Image; they hold their values and draw nothing.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        private string m_Text = "";

        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? ""; }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;

        private float m_FillAmount = 1f;

        // Kept between 0 and 1, as Unity does.
        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        // Sizes the rectangle to the sprite's pixel size (one pixel per canvas unit).
        public void SetNativeSize()
        {
            RectTransform rt = transform as RectTransform;
            if (sprite == null || rt == null) return;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
        }
    }
}
