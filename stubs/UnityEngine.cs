// Stand-in for the Unity engine: a plain object model with only the members that src/ and the start
// call, and one frame step in place of the engine's loop. No rendering, physics, audio or editor.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = GameObject.all.Where(g => g.activeSelf).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
            var array = Array.CreateInstance(type, found.Length);
            Array.Copy(found, array, found.Length);
            return (Object[])array;
        }

        /// <summary>
        /// Only GameObjects leave the scene here, and at once; Unity also destroys components and
        /// waits until the end of the frame.
        /// </summary>
        public static void Destroy(Object obj) => GameObject.all.Remove(obj as GameObject);

        /// <summary>
        /// The copy gets fresh components of the same types with default fields, stays active and
        /// keeps the name; Unity clones field values and active state and appends (Clone).
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var copy = new GameObject(original.name);
            foreach (var c in ((GameObject)(Object)original).components) copy.AddComponent(c.GetType());
            return (T)(Object)copy;
        }
    }

    public sealed class GameObject : Object
    {
        internal static List<GameObject> all = new();
        internal List<Component> components = new();
        public Transform transform = new();
        public bool activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            transform.gameObject = this;
            all.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            // Awake runs at once even on an inactive object, unlike Unity, which waits until the
            // object becomes active.
            c.Call("Awake");
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public void SendMessage(string method, object value = null) => components.ToList().ForEach(c => c.Call(method, value));

        public static GameObject Find(string name) => all.FirstOrDefault(g => g.activeSelf && g.name == name);

        public override string ToString() =>
            name + (activeSelf ? "" : " (inactive)") + $" at {transform.position} angles {transform.localEulerAngles}: {string.Join("; ", components)}";
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal void Call(string method, object value = null)
        {
            var m = GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            m?.Invoke(this, m.GetParameters().Length > 0 ? new[] { value } : null);
        }

        static string Show(object v) => v switch
        {
            null => "null",
            Object o => o.name,
            string s => s.Replace("\n", "\\n"),
            float f => f.ToString("0.##", CultureInfo.InvariantCulture),
            Array a => "[" + string.Join(",", a.Cast<object>().Select(Show)) + "]",
            _ => v.ToString()
        };

        public override string ToString() => GetType().Name + "(" + string.Join(" ",
            GetType().GetFields(BindingFlags.Public | BindingFlags.Instance).Select(f => f.Name + "=" + Show(f.GetValue(this)))) + ")";
    }

    public class Behaviour : Component { public bool enabled = true; internal bool started; }
    public class MonoBehaviour : Behaviour { public static void print(object message) => Debug.Log(message); }

    public class Transform : Component
    {
        public Transform parent;
        /// <summary>
        /// Plain fields, so a parent never moves its children, unlike Unity's transform hierarchy.
        /// </summary>
        public Vector3 position, localEulerAngles;
        public Transform Find(string name) => GameObject.all.FirstOrDefault(g => g.transform.parent == this && g.name == name)?.transform;

        public void LookAt(Transform target)
        {
            var d = target.position - position;
            localEulerAngles = new Vector3(-MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)), MathF.Atan2(d.x, d.z), 0) * (180 / MathF.PI);
        }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new(0, 0, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new() { value = value };
        public override string ToString() => value.ToString();
    }

    public static class Mathf
    {
        public static float Floor(float f) => MathF.Floor(f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public static class Debug { public static void Log(object message) => Console.WriteLine(message); }

    public enum KeyCode { Space, R, Q }

    // The host sets what is pressed or held this frame; the frame step clears it.
    public static class Input
    {
        public static HashSet<KeyCode> keys = new();
        public static HashSet<int> mouseButtons = new();
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButton(int button) => mouseButtons.Contains(button);
    }

    public static class Time { public static float deltaTime, timeScale = 1; }

    public static class Application
    {
        public static bool isMobilePlatform;
        public static int loadedLevel;
        public static Action sceneBuilder;

        public static void LoadLevel(int level)
        {
            GameObject.all.Clear();
            loadedLevel = level;
            sceneBuilder();
        }
    }

    // The engine's loop, one frame a call.
    public static class Engine
    {
        public static void Step(float seconds)
        {
            Time.deltaTime = seconds * Time.timeScale;
            foreach (var g in GameObject.all.ToArray())
                foreach (var b in g.components.OfType<Behaviour>().ToArray())
                {
                    if (!g.activeSelf || !b.enabled || !GameObject.all.Contains(g)) continue;
                    if (!b.started) { b.started = true; b.Call("Start"); }
                    // FixedUpdate runs once a frame whatever the time step, interleaved per
                    // behaviour; Unity runs it on a fixed timestep, for all behaviours before any
                    // Update.
                    b.Call("FixedUpdate");
                    b.Call("Update");
                }
            Input.keys.Clear();
            Input.mouseButtons.Clear();
        }
    }

    public static class GUILayout { public static void Label(string text) => Console.WriteLine(text); }

    public class Camera : Behaviour
    {
        public int cullingMask = -1;
        public float[] layerCullDistances = new float[32];
    }

    public class Collider : Component { }
    public class Animator : Behaviour { public float speed = 1; }
    public class TextMesh : Component { public string text; }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public int plays;
        public void Play() => plays++;
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    public class ExecuteInEditMode : Attribute { }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour { public string text; }
}
