// What the scene builders use: make objects, register scenes and prefabs, and fill the serialized references
// that a scene would have filled in Unity's inspector.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Host
{
    public static class Kit
    {
        // Objects made while a scene or a prefab builds; AutoFill looks among them for the scene's own objects.
        private static List<GameObject> made;

        private const int MaxDepth = 3;

        // Where AutoFill makes the objects it gives, if not under their component.
        private static Transform under;

        // Creates a GameObject under parent (null = scene root) with those components; with a RectTransform if listed,
        // if the parent has one, or if a component is a UI one.
        public static GameObject Make(string name, Transform parent, params Type[] components)
        {
            Type transformType = components.FirstOrDefault(typeof(Transform).IsAssignableFrom);
            if (transformType == null && (parent is RectTransform || components.Any(typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom)))
            {
                // Under a canvas, and for UI components (they require one in Unity), the object has a RectTransform.
                transformType = typeof(RectTransform);
            }
            GameObject go = transformType == null ? new GameObject(name) : new GameObject(name, transformType);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            foreach (Type type in components.Where(t => t != transformType))
            {
                go.AddComponent(type);
            }
            made?.Add(go);
            return go;
        }

        public static T Add<T>(string name, Transform parent) where T : Component
        {
            return Make(name, parent, typeof(T)).GetComponent<T>();
        }

        public static Text Label(string name, Transform parent, string text)
        {
            Text label = Add<Text>(name, parent);
            label.text = text;
            return label;
        }

        // A Button on go whose listener (set in the inspector) calls onClick.
        public static Button Button(GameObject go, UnityAction onClick)
        {
            Button button = go.GetComponent<Button>() ?? go.AddComponent<Button>();
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }

        // Registers a scene builder: on load, runs build(), then AutoFill over every object made in it,
        // before any Awake (the engine defers activation while a scene builds).
        public static void Scene(string name, Action build)
        {
            EngineHost.RegisterScene(name, () =>
            {
                List<GameObject> outer = made;
                made = new List<GameObject>();
                try
                {
                    build();
                    foreach (GameObject go in Roots().ToArray())
                    {
                        Fill(go, 0);
                    }
                }
                finally
                {
                    made = outer;
                }
            });
        }

        // Builds a prefab asset, then AutoFills it. Register it with EngineHost.RegisterAsset or SpawnPool.RegisterPrefab.
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            List<GameObject> outer = made;
            try
            {
                return EngineHost.CreatePrefab(name, root =>
                {
                    made = new List<GameObject> { root };
                    build?.Invoke(root);
                    Fill(root, 0);
                });
            }
            finally
            {
                made = outer;
            }
        }

        // A UI prefab: its root is a RectTransform (what a pool and ChestManager read; Prefab's root is a plain Transform),
        // with those components, built and filled as the editor would.
        public static GameObject UiPrefab(string name, Action<GameObject> build, params Type[] components)
        {
            GameObject root = null;
            EngineHost.CreatePrefab(name + " (holder)", holder =>
            {
                root = new GameObject(name, components.Prepend(typeof(RectTransform)).ToArray());
                build?.Invoke(root);
                AutoFill(root);
            });
            return root;
        }

        public static Sprite BlankSprite(string name)
        {
            Sprite sprite = Sprite.Create(new Texture2D(4, 4), new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        // count blank sprites named "name 0", "name 1" …
        public static Sprite[] BlankSprites(string name, int count)
        {
            Sprite[] sprites = new Sprite[count];
            for (int i = 0; i < count; i++)
            {
                sprites[i] = BlankSprite(name + " " + i);
            }
            return sprites;
        }

        public static AudioClip BlankClip(string name, float length)
        {
            return AudioClip.Create(name, (int)(length * 44100f), 1, 44100, false);
        }

        public static Material BlankMaterial(string name)
        {
            return new Material { name = name };
        }

        // Fills the empty serialized references of the project's components on root and its children. The objects it makes
        // go under parent where one is given (a panel that shows and hides them together), else under their component.
        public static void AutoFill(GameObject root, Transform parent = null)
        {
            List<GameObject> outer = made;
            made ??= new List<GameObject> { root };
            under = parent;
            try
            {
                Fill(root, 0);
            }
            finally
            {
                made = outer;
                under = null;
            }
        }

        private static void Fill(GameObject root, int depth)
        {
            foreach (Transform t in Hierarchy(root.transform).ToArray())
            {
                foreach (Component c in t.gameObject.GetComponents<Component>())
                {
                    if (IsProject(c.GetType()))
                    {
                        FillObject(c, c.GetType(), c, depth);
                    }
                }
            }
        }

        private static IEnumerable<Transform> Hierarchy(Transform t)
        {
            yield return t;
            for (int i = 0; i < t.childCount; i++)
            {
                foreach (Transform d in Hierarchy(t.GetChild(i)))
                {
                    yield return d;
                }
            }
        }

        private static bool IsProject(Type type)
        {
            return type.Assembly.GetName().Name == "Program";
        }

        // The fields Unity serializes: public or [SerializeField], not static, readonly, [NonSerialized] or [HideInInspector].
        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && IsProject(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized)
                    {
                        continue;
                    }
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), true))
                    {
                        yield return f;
                    }
                }
            }
        }

        // Fills the fields of target (a component or a [Serializable] value inside it); owner is the component.
        private static void FillObject(object target, Type type, Component owner, int depth)
        {
            foreach (FieldInfo f in SerializedFields(type))
            {
                Type ft = f.FieldType;
                object value = f.GetValue(target);
                bool isList = ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>);
                if (value == null && (ft.IsArray || isList))
                {
                    // Unity serializes an array or a list as empty, never null.
                    f.SetValue(target, ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0) : Activator.CreateInstance(ft));
                    continue;
                }
                if (f.IsDefined(typeof(HideInInspector), true))
                {
                    // The code fills these itself.
                    continue;
                }
                if (typeof(UnityEngine.Object).IsAssignableFrom(ft))
                {
                    if (!(value is UnityEngine.Object o) || o == null)
                    {
                        UnityEngine.Object given = Give(ft, f.Name, owner, depth);
                        if (given != null)
                        {
                            f.SetValue(target, given);
                        }
                    }
                }
                else if (ft.IsArray)
                {
                    if (value is Array array)
                    {
                        FillElements(array, ft.GetElementType(), f.Name, owner, depth);
                    }
                }
                else if (isList)
                {
                    if (value is IList list)
                    {
                        FillElements(list, ft.GetGenericArguments()[0], f.Name, owner, depth);
                    }
                }
                else if (IsSerializableClass(ft))
                {
                    if (value == null)
                    {
                        value = Activator.CreateInstance(ft, true);
                    }
                    if (depth <= MaxDepth)
                    {
                        FillObject(value, ft, owner, depth + 1);
                    }
                    f.SetValue(target, value);
                }
            }
        }

        private static bool IsSerializableClass(Type type)
        {
            return IsProject(type) && (type.Attributes & TypeAttributes.Serializable) != 0 && !type.IsEnum && !type.IsPrimitive && !typeof(Delegate).IsAssignableFrom(type)
                && (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null);
        }

        private static void FillElements(IList list, Type elementType, string name, Component owner, int depth)
        {
            for (int i = 0; i < list.Count; i++)
            {
                object value = list[i];
                if (typeof(UnityEngine.Object).IsAssignableFrom(elementType))
                {
                    if (!(value is UnityEngine.Object o) || o == null)
                    {
                        UnityEngine.Object given = Give(elementType, name + "_" + i, owner, depth);
                        if (given != null)
                        {
                            list[i] = given;
                        }
                    }
                }
                else if (IsSerializableClass(elementType) && depth <= MaxDepth)
                {
                    if (value == null)
                    {
                        value = Activator.CreateInstance(elementType, true);
                    }
                    FillObject(value, elementType, owner, depth + 1);
                    list[i] = value;
                }
            }
        }

        // What a scene would have given an empty reference of that type.
        private static UnityEngine.Object Give(Type type, string name, Component owner, int depth)
        {
            if (type == typeof(GameObject) || type == typeof(Transform) || type == typeof(RectTransform))
            {
                if (depth >= MaxDepth)
                {
                    return null;
                }
                GameObject child = Child(name, owner, type == typeof(RectTransform));
                return type == typeof(GameObject) ? (UnityEngine.Object)child : child.transform;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (IsProject(type))
                {
                    Component own = SceneObjects().Select(go => go.GetComponent(type)).FirstOrDefault(c => c != null);
                    if (own != null)
                    {
                        return own;
                    }
                }
                else if (type == typeof(Camera))
                {
                    Camera main = SceneObjects().Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.CompareTag("MainCamera"));
                    if (main != null)
                    {
                        return main;
                    }
                }
                if (type.IsAbstract || depth >= MaxDepth || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour))
                {
                    return null;
                }
                GameObject child = Child(name, owner, typeof(UnityEngine.EventSystems.UIBehaviour).IsAssignableFrom(type));
                Component added = child.AddComponent(type);
                if (IsProject(type))
                {
                    Fill(child, depth + 1);
                }
                return added;
            }
            return BlankAsset(type, name);
        }

        private static GameObject Child(string name, Component owner, bool forceRect)
        {
            Transform parent = under ?? owner.transform;
            bool rect = forceRect || parent is RectTransform;
            return rect ? Make(name, parent, typeof(RectTransform)) : Make(name, parent);
        }

        // The roots of everything made so far in this scene (or prefab).
        private static IEnumerable<GameObject> Roots()
        {
            return (made ?? new List<GameObject>()).Where(go => go != null).Select(go => go.transform.root.gameObject).Distinct().ToList();
        }

        // The scene's (or the prefab's) objects: everything made so far, with their children.
        private static IEnumerable<GameObject> SceneObjects()
        {
            return Roots().SelectMany(go => Hierarchy(go.transform)).Select(t => t.gameObject).ToList();
        }

        private static UnityEngine.Object BlankAsset(Type type, string name)
        {
            if (type == typeof(Sprite))
            {
                return BlankSprite(name);
            }
            if (type == typeof(AudioClip))
            {
                return BlankClip(name, 1f);
            }
            if (type == typeof(Material))
            {
                return BlankMaterial(name);
            }
            if (type == typeof(Texture2D) || type == typeof(Texture))
            {
                return new Texture2D(4, 4) { name = name };
            }
            if (type == typeof(TextAsset))
            {
                return new TextAsset("") { name = name };
            }
            if (type.IsAbstract || type == typeof(UnityEngine.Object))
            {
                return null;
            }
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (ctor == null)
            {
                return null;
            }
            UnityEngine.Object asset = (UnityEngine.Object)ctor.Invoke(null);
            asset.name = name;
            return asset;
        }
    }
}
