// Stand-in for the Unity engine: GameObjects, components, scenes, input and frames; no renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum HideFlags
    {
        HideAndDontSave = 61
    }

    public enum KeyCode
    {
        None,
        N
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1, 1, 1, 1);
    }

    public class Object
    {
        public virtual string name { get; set; }
        public HideFlags hideFlags;

        // Copies a GameObject's tree with its components into the scene.
        public static T Instantiate<T>(T original) where T : Object => (original as GameObject).Copy(null) as T;

        /// <summary>
        /// The body is empty, unlike Unity, which keeps the object through a scene load; no scene
        /// load in this stub removes objects anyway.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }
    }

    public class GameObject : Object
    {
        // The scene's objects; a bundle's are not among them.
        internal static readonly List<GameObject> live = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool active = true;
        public string tag = "Untagged";

        public GameObject(string name) : this(name, true)
        {
            AddComponent<Transform>();
        }

        internal GameObject(string name, bool isLive)
        {
            this.name = name;
            if (isLive)
            {
                live.Add(this);
            }
        }

        public Transform transform => (Transform)components[0];

        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => active = value;

        /// <summary>
        /// Unity also accepts a path with '/' here; this stub only matches a whole name.
        /// </summary>
        public static GameObject Find(string name) => live.Find(g => g.name == name && g.activeInHierarchy);

        public static GameObject FindGameObjectWithTag(string tag) => live.Find(g => g.tag == tag && g.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        // Calls the new component's Awake, public or not.
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            // Unity holds back Awake while the object is inactive; this stub calls it at once in
            // any case.
            Engine.Call(component, "Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        // Depth first: own components, then each child's tree.
        IEnumerable<Component> Tree() => components.Concat(transform.children.SelectMany(c => c.gameObject.Tree()));

        public T GetComponentInChildren<T>() => Tree().OfType<T>().FirstOrDefault();

        /// <summary>
        /// By default Unity's GetComponentsInChildren skips inactive objects; this tree includes
        /// them, as does GetComponentInChildren.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => Tree().OfType<T>().ToArray();

        internal GameObject Copy(Transform parent)
        {
            var copy = new GameObject(name, true) { tag = tag, active = active };
            foreach (var component in components)
            {
                copy.components.Add(component.CopyTo(copy));
            }
            copy.transform.children = new List<Transform>();
            copy.transform.parent = parent;
            foreach (var child in transform.children)
            {
                child.gameObject.Copy(copy.transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        // A copy keeps the component's values; its events start with no listeners.
        internal Component CopyTo(GameObject owner)
        {
            var copy = (Component)MemberwiseClone();
            copy.gameObject = owner;
            foreach (var field in GetType().GetFields())
            {
                if (field.FieldType.IsSubclassOf(typeof(UnityEventBase)))
                {
                    field.SetValue(copy, Activator.CreateInstance(field.FieldType));
                }
            }
            return copy;
        }
    }

    public class Transform : Component
    {
        Transform owner;
        internal List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => owner;
            set
            {
                owner?.children.Remove(this);
                owner = value;
                value?.children.Add(this);
            }
        }

        public Transform root => owner == null ? this : owner.root;

        public Transform GetChild(int index) => children[index];

        /// <summary>
        /// Unity's Transform.Find takes a path; this stub only matches a direct child's name.
        /// </summary>
        public Transform Find(string name) => children.Find(c => c.name == name);
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the routine through at once.
        public void StartCoroutine(IEnumerator routine)
        {
            // Unity runs a coroutine up to its first yield and resumes it on later frames; this
            // stub finishes the whole routine before returning.
            while (routine.MoveNext())
            {
            }
        }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }

    public static class Input
    {
        internal static KeyCode held;

        public static bool GetKeyDown(KeyCode key) => key == held;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        /// <summary>
        /// Unity logs at error level; this stub prints the message just as Log does.
        /// </summary>
        public static void LogError(object message) => Log(message);
    }

    // A bundle here is a text file: one line an object, two spaces of indentation a level,
    // "Name: Component Component property=value", every object a UI one with a RectTransform.
    public class AssetBundle : Object
    {
        readonly List<GameObject> assets = new List<GameObject>();

        // A backslash is a folder separator, as on the game's Windows; a missing file gives null.
        public static AssetBundle LoadFromFile(string path)
        {
            path = path.Replace('\\', Path.DirectorySeparatorChar);
            if (!File.Exists(path))
            {
                return null;
            }
            var bundle = new AssetBundle();
            var levels = new List<Transform>();
            foreach (var line in File.ReadAllLines(path))
            {
                var depth = (line.Length - line.TrimStart().Length) / 2;
                var parts = line.Trim().Split(':');
                var asset = new GameObject(parts[0], false);
                Component last = asset.AddComponent<RectTransform>();
                levels.RemoveRange(depth, levels.Count - depth);
                asset.transform.parent = levels.ElementAtOrDefault(depth - 1);
                if (depth == 0)
                {
                    bundle.assets.Add(asset);
                }
                levels.Add(asset.transform);
                foreach (var word in parts.Skip(1).SelectMany(p => p.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)))
                {
                    var pair = word.Split('=');
                    if (pair.Length == 1)
                    {
                        last = asset.AddComponent(Type.GetType("UnityEngine.UI." + word) ?? Type.GetType("UnityEngine." + word));
                    }
                    else
                    {
                        last.GetType().GetProperty(pair[0]).SetValue(last, float.Parse(pair[1], CultureInfo.InvariantCulture));
                    }
                }
            }
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object => assets.Find(a => a.name == name) as T;

        public void Unload(bool unloadAllLoadedObjects) => assets.Clear();
    }

    // Not Unity's: the host's side of the engine, which the example and the tests drive.
    public static class Engine
    {
        public static void Reset()
        {
            GameObject.live.Clear();
            SceneManager.Reset();
            Input.held = KeyCode.None;
            Cursor.visible = true;
        }

        // The key is down for the next frame only.
        public static void Hold(KeyCode key) => Input.held = key;

        // Calls Update on every active component that has one.
        public static void Frame()
        {
            foreach (var component in GameObject.live.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList())
            {
                Call(component, "Update");
            }
            Input.held = KeyCode.None;
        }

        internal static void Call(Component component, string method) => component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>
        /// Unity's single-mode load removes the old scene's objects and finishes in a later frame;
        /// this stub fires sceneLoaded during the call and removes nothing.
        /// </summary>
        public static void LoadScene(string sceneName) => sceneLoaded?.Invoke(new Scene { name = sceneName }, LoadSceneMode.Single);

        internal static void Reset() => sceneLoaded = null;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke() => listeners.ForEach(call => ((UnityAction)call)());
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void Invoke(T0 arg0) => listeners.ForEach(call => ((UnityAction<T0>)call)(arg0));
    }
}
