// Stand-in for the Unity engine (UnityEngine): materials, textures and sprites; they hold values, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        private Dictionary<string, float> _floats = new Dictionary<string, float>();
        private Dictionary<string, Vector2> _textureOffsets = new Dictionary<string, Vector2>();

        // A fresh material asset (the host creates these where a scene or Resources would hold one).
        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
            _textureOffsets = new Dictionary<string, Vector2>(source._textureOffsets);
        }

        public void SetColor(string name, Color value) { _colors[name] = value; }

        public void SetFloat(string name, float value) { _floats[name] = value; }

        // A property never set reads as 0, as a shader property would read as its default.
        public float GetFloat(string name)
        {
            float value;
            return _floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void SetTextureOffset(string name, Vector2 offset) { _textureOffsets[name] = offset; }
    }

    public enum TextureFormat
    {
        RGB24 = 3,
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) : this(width, height)
        {
        }

        // Nothing is drawn, so there are no pixels to read: the texture keeps its size only.
        public void ReadPixels(Rect source, int destX, int destY) { }

        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;

        // Unity's pivot argument is relative to the rect (0.5, 0.5 is the centre); Sprite.pivot is in pixels.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
            return sprite;
        }
    }
}
