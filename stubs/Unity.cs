// Stand-in for the Unity engine (UnityEngine, UnityEngine.SceneManagement, TMPro), written for this
// project: the members that src/ calls, plus Engine, the engine's own steps that make scripts run.
// No rendering, physics simulation, scene files, serialisation or editor.
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public override string ToString() => $"{name} ({GetType().FullName})";

        public static T FindObjectOfType<T>() where T : Object =>
            GameObject.live.SelectMany(g => g.components).OfType<T>().FirstOrDefault();

        // Removes a component from its object.
        public static void Destroy(Object obj)
        {
            // Removes the component at once and ignores a GameObject argument. Unity removes a
            // component after the current Update loop and destroys a GameObject passed to Destroy.
            if (obj is Component component) component.gameObject.components.Remove(component);
        }
    }

    public class GameObject : Object
    {
        // Every live object of the scene.
        internal static readonly List<GameObject> live = new();
        internal readonly List<Component> components = new();
        public string tag = "Untagged";
        public readonly Transform transform;

        public GameObject(string name)
        {
            this.name = name;
            live.Add(this);
            transform = AddComponent<Transform>();
        }

        // Awake runs at once, as Unity runs it.
        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this, name = name };
            components.Add(component);
            (component as MonoBehaviour)?.Send("Awake");
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public static GameObject FindGameObjectWithTag(string tag) => live.FirstOrDefault(g => g.tag == tag);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag => gameObject.tag;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        // Calls the script's own message method, if it has one; an exception is logged and the
        // frame goes on, as in Unity.
        internal void Send(string message, object argument = null)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(this, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError($"{e.InnerException.GetType().Name}: {e.InnerException.Message}");
            }
        }
    }

    /// <summary>
    /// The host's part of Unity, called by the start: frames, contacts and a fresh scene.
    /// </summary>
    public static class Engine
    {
        // Start once before a script's first Update, then Update, then LateUpdate on every enabled
        // script; keysDown are down during this frame only.
        public static void Frame(float deltaTime, params KeyCode[] keysDown)
        {
            Time.deltaTime = deltaTime;
            Input.keysDown = keysDown;
            MonoBehaviour[] scripts = GameObject.live.SelectMany(g => g.GetComponents<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour script in scripts.Where(s => s.enabled && !s.started))
            {
                script.started = true;
                script.Send("Start");
            }
            foreach (MonoBehaviour script in scripts.Where(s => s.enabled)) script.Send("Update");
            foreach (MonoBehaviour script in scripts.Where(s => s.enabled)) script.Send("LateUpdate");
            Input.keysDown = new KeyCode[0];
        }

        // OnTriggerEnter (trigger) or OnCollisionEnter on the scripts of both objects, each with
        // the other's side. Nothing moves and no overlap is tested.
        public static void Contact(GameObject a, GameObject b, bool trigger)
        {
            foreach ((GameObject self, GameObject other) in new[] { (a, b), (b, a) })
            {
                object argument = trigger ? other.GetComponent<Collider>() : new Collision { gameObject = other };
                foreach (MonoBehaviour script in self.GetComponents<MonoBehaviour>())
                    script.Send(trigger ? "OnTriggerEnter" : "OnCollisionEnter", argument);
            }
        }

        public static void Clear() => GameObject.live.Clear();
    }

    public class Transform : Component
    {
        public Vector3 position;
        /// <summary>
        /// Only LookAt changes forward here, and there is no rotation. In Unity, forward follows
        /// the transform's rotation.
        /// </summary>
        public Vector3 forward { get; private set; } = new Vector3(0f, 0f, 1f);

        public void LookAt(Vector3 worldPosition)
        {
            float x = worldPosition.x - position.x, y = worldPosition.y - position.y, z = worldPosition.z - position.z;
            float length = MathF.Sqrt(x * x + y * y + z * z);
            if (length > 0f) forward = new Vector3(x / length, y / length, z / length);
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        // z degrees about the z axis, then x about the x axis, then y about the y axis.
        public static Quaternion Euler(float x, float y, float z) =>
            Axis(0f, 1f, 0f, y) * Axis(1f, 0f, 0f, x) * Axis(0f, 0f, 1f, z);

        static Quaternion Axis(float x, float y, float z, float degrees)
        {
            float half = degrees * MathF.PI / 360f, sin = MathF.Sin(half);
            return new Quaternion { x = x * sin, y = y * sin, z = z * sin, w = MathF.Cos(half) };
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion
        {
            x = a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            y = a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            z = a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            w = a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z,
        };

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float tx = 2f * (q.y * v.z - q.z * v.y), ty = 2f * (q.z * v.x - q.x * v.z), tz = 2f * (q.x * v.y - q.y * v.x);
            return new Vector3(v.x + q.w * tx + q.y * tz - q.z * ty,
                               v.y + q.w * ty + q.z * tx - q.x * tz,
                               v.z + q.w * tz + q.x * ty - q.y * tx);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f) => MathF.Abs(f);
        public static float Max(float a, float b) => MathF.Max(a, b);

        // The shortest turn from current to target, in (-180, 180].
        public static float DeltaAngle(float current, float target)
        {
            float delta = ((target - current) % 360f + 360f) % 360f;
            return delta > 180f ? delta - 360f : delta;
        }

        public static float LerpAngle(float a, float b, float t) => a + DeltaAngle(a, b) * Math.Clamp(t, 0f, 1f);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { R }

    public static class Input
    {
        internal static KeyCode[] keysDown = new KeyCode[0];
        public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogWarning(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Rigidbody : Component { }
    public class Animator : Behaviour { }

    public class Camera : Behaviour
    {
        /// <summary>
        /// A plain field starting at 0. Unity's Camera.aspect reports the screen's width over its
        /// height until a script sets it.
        /// </summary>
        public float aspect;
        public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh;
    }

    public class MeshRenderer : Component
    {
        public Material[] sharedMaterials;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class Sprite : Object { }
    public class Mesh : Object { }
    public struct Color { }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader with that name. Unity's Shader.Find returns null for a name
        /// it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Color color;
        /// <summary>
        /// The shader is ignored here. A Unity material keeps the shader it was created with.
        /// </summary>
        public Material(Shader shader) { }
    }

    public class SerializeField : Attribute { }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // Set by the host: the scenes of the build, and the one loaded.
        public static string[] scenesInBuild = new string[0];
        public static string loadedScene;

        public static void LoadScene(string sceneName)
        {
            if (!scenesInBuild.Contains(sceneName))
                throw new ArgumentException($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings");
            // The name is recorded at once and every live object stays. Unity loads the scene
            // during the next frame and unloads the current scene's objects.
            loadedScene = sceneName;
        }
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }

    public class TMP_Dropdown : UnityEngine.Component
    {
        /// <summary>
        /// A plain field: setting it does not clamp to the option list and does not raise
        /// onValueChanged, both of which TextMesh Pro's dropdown does.
        /// </summary>
        public int value;
    }
}
