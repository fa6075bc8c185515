// Stand-in for the Unity engine (UnityEngine): renderer and projector components; they hold state, nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        public bool enabled = true;
        private Material[] _materials = new Material[1];
        // Per-renderer copies made by `material`/`materials`, so a shared asset is copied only once.
        private bool[] _owned = new bool[1];

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set
            {
                if (_materials.Length == 0) { _materials = new Material[1]; _owned = new bool[1]; }
                _materials[0] = value;
                _owned[0] = false;
            }
        }

        // As in Unity: reading `material` gives this renderer its own copy of the shared material.
        public Material material
        {
            get { return OwnMaterial(0); }
            set { sharedMaterial = value; }
        }

        public Material[] materials
        {
            get
            {
                Material[] result = new Material[_materials.Length];
                for (int i = 0; i < result.Length; i++) result[i] = OwnMaterial(i);
                return result;
            }
        }

        private Material OwnMaterial(int index)
        {
            if (index >= _materials.Length) return null;
            Material shared = _materials[index];
            if (shared == null)
            {
                // A renderer the scene left without a material gets a plain one, as a Unity renderer always has one.
                shared = new Material();
                shared.name = "Default-Material";
            }
            if (!_owned[index])
            {
                Material copy = new Material(shared);
                copy.name = shared.name + " (Instance)";
                _materials[index] = copy;
                _owned[index] = true;
            }
            return _materials[index];
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class TrailRenderer : Renderer
    {
        // How long (seconds) a trail point lives.
        public float time = 5f;
    }

    public class Projector : Behaviour
    {
        public float orthographicSize = 10f;
    }
}
