// Stand-in for the Unity engine: the members that src/ calls, with a plain scene, lifecycle and
// orthographic cameras. The host (example/ or the tests) steps frames with Engine.Frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public static readonly Vector3 zero = new Vector3(0, 0, 0);

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        /// <summary>
        /// Components are compared exactly here, unlike Unity, whose Vector3 equality allows a tiny
        /// distance.
        /// </summary>
        public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
        public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            var d = a - b;
            return Mathf.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
        }

        public override string ToString() { return $"({x:F2}, {y:F2}, {z:F2})"; }
    }

    public struct Vector2
    {
        public float x, y;
        public static readonly Vector2 zero = new Vector2(0, 0);

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            return new Vector2(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t));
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
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp(t, 0, 1); }
        public static float Clamp(float value, float min, float max) { return Math.Min(Math.Max(value, min), max); }
        public static int Clamp(int value, int min, int max) { return Math.Min(Math.Max(value, min), max); }
        public static float Abs(float f) { return Math.Abs(f); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
        public static float Acos(float f) { return (float)Math.Acos(f); }
    }

    public class Object
    {
        public string name;
        bool destroyed;

        public static void Destroy(Object obj)
        {
            // Destroy takes effect at once here, unlike Unity, which destroys at the end of the
            // frame.
            obj.destroyed = true;
            obj.Remove();
        }

        /// <summary>
        /// Only a GameObject can be passed here, while Unity also accepts a component and keeps
        /// that component's object.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).keep = true;
        }

        internal virtual void Remove()
        {
        }

        public static implicit operator bool(Object obj) { return !ReferenceEquals(obj, null) && !obj.destroyed; }
        public static bool operator ==(Object a, Object b) { return ReferenceEquals(a, b) || (!a && !b); }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool keep;
        public bool activeSelf = true;
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, unlike Unity, where only UI objects have
            // one, so rectTransform() never gives null in this stub.
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            all.Add(this);
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public static GameObject Find(string name)
        {
            return all.FirstOrDefault(g => g.activeInHierarchy && ("/" + g.Path()).EndsWith("/" + name));
        }

        string Path()
        {
            return transform.parent == null ? name : transform.parent.gameObject.Path() + "/" + name;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component
        {
            var component = Activator.CreateInstance<T>();
            component.gameObject = this;
            components.Add(component);
            if (activeInHierarchy)
            {
                component.Activate(true);
            }
            return component;
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            if (was != activeInHierarchy)
            {
                Notify(value);
            }
        }

        void Notify(bool active)
        {
            foreach (var component in components.ToArray())
            {
                component.Activate(active);
            }
            foreach (var child in transform.children.Where(c => c.gameObject.activeSelf).ToArray())
            {
                child.gameObject.Notify(active);
            }
        }

        internal override void Remove()
        {
            all.Remove(this);
            transform.parent = null;
            foreach (var child in transform.children.ToArray())
            {
                Destroy(child.gameObject);
            }
            foreach (var component in components.ToArray())
            {
                Destroy(component);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            transform.Collect(list);
            return list.ToArray();
        }

        internal virtual void Activate(bool active)
        {
        }

        internal override void Remove()
        {
            gameObject.components.Remove(this);
        }

        internal void Send(string message)
        {
            for (var type = GetType(); type != null; type = type.BaseType)
            {
                var method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (method != null)
                {
                    method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
                    return;
                }
            }
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        bool awake;
        internal bool started;

        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (gameObject.activeInHierarchy)
                {
                    Send(value ? "OnEnable" : "OnDisable");
                }
            }
        }

        internal override void Activate(bool active)
        {
            if (active && !awake)
            {
                awake = true;
                Send("Awake");
            }
            if (enabled)
            {
                Send(active ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;
        public Vector3 localPosition;
        public Vector3 localEulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent
        {
            get { return parentTransform; }
            // Setting the parent keeps localPosition, so the world position moves with it, unlike
            // Unity, whose parent setter keeps the world position.
            set
            {
                if (parentTransform != null) parentTransform.children.Remove(this);
                parentTransform = value;
                if (value != null) value.children.Add(this);
            }
        }

        public Vector3 position
        {
            // The world position is the sum of local positions up the chain, ignoring the rotation
            // and scale that Unity applies.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public void LookAt(Vector3 worldPosition)
        {
            var d = worldPosition - position;
            if (d == Vector3.zero) return;
            float pitch = -(float)(Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)) * 180 / Math.PI);
            float yaw = (float)(Math.Atan2(d.x, d.z) * 180 / Math.PI);
            localEulerAngles = new Vector3((pitch + 360) % 360, (yaw + 360) % 360, 0);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            return position - this.position;
        }

        internal void Collect<T>(List<T> list)
        {
            if (!gameObject.activeInHierarchy) return;
            list.AddRange(gameObject.components.OfType<T>());
            foreach (var child in children)
            {
                child.Collect(list);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth = 1280;
        public int pixelHeight = 720;

        /// <summary>
        /// Every camera acts as an unrotated orthographic camera on a fixed 1280 by 720 screen; for
        /// example, size 360 gives one pixel per unit.
        /// </summary>
        float PixelsPerUnit { get { return pixelHeight / (2 * orthographicSize); } }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var d = position - transform.position;
            return new Vector3(d.x * PixelsPerUnit + pixelWidth / 2f, d.y * PixelsPerUnit + pixelHeight / 2f, d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return transform.position + new Vector3((position.x - pixelWidth / 2f) / PixelsPerUnit, (position.y - pixelHeight / 2f) / PixelsPerUnit, position.z);
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Animator : Behaviour
    {
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            // Loads only text, from the path plus .txt in a Resources folder beside the program.
            // Any other type gives null, unlike Unity, which loads any asset type from the build.
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
            return File.Exists(file) ? new TextAsset { text = File.ReadAllText(file) } as T : null;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition;
        public static readonly bool[] mouseButtons = new bool[3];
        public static int touchCount;
        public static bool multiTouchEnabled = true;

        public static bool GetMouseButton(int button)
        {
            return mouseButtons[button];
        }
    }

    public static class Time
    {
        public static float deltaTime;
    }

    public static class Engine
    {
        /// <summary>
        /// One frame: Start once for each behaviour that has not started, then Update on every
        /// active and enabled behaviour.
        /// </summary>
        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            var behaviours = GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
            foreach (var behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                behaviour.Send("Start");
            }
            foreach (var behaviour in behaviours.Where(b => b && b.enabled && b.gameObject.activeInHierarchy))
            {
                behaviour.Send("Update");
            }
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip)
        {
        }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName)
        {
        }
    }

    public class RequireComponent : Attribute
    {
        public RequireComponent(Type type)
        {
        }
    }

    public class ExecuteInEditMode : Attribute
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Destroys every root object that DontDestroyOnLoad did not keep.</summary>
        public static void LoadScene(string sceneName)
        {
            // Loads no scene content and destroys objects at once, unlike Unity, which replaces
            // the scene at the end of the frame.
            foreach (var gameObject in GameObject.all.Where(g => g.transform.parent == null && !g.keep).ToArray())
            {
                Object.Destroy(gameObject);
            }
        }
    }
}
