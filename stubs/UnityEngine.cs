// Stand-in for the Unity engine (UnityEngine), which does not run here: only the members that the
// scripts in src/ call, and what the host in example/ needs to build a scene. Written from those
// callers; the frame loop and physics are in Engine.cs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => default;
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && v == this;
        public override int GetHashCode() => (x, y, z).GetHashCode();
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00}, {2:0.00})", x, y, z);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 up => new Vector2(0, 1);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:0.00}, {1:0.00})", x, y);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = Cross(u, v) * 2;
            return v + t * q.w + Cross(u, t);
        }

        static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);

        static Quaternion Axis(float deg, float ax, float ay, float az)
        {
            float h = deg * Mathf.Deg2Rad / 2, s = MathF.Sin(h);
            return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(h));
        }

        // Unity's order: z first, then x, then y.
        public static Quaternion Euler(float x, float y, float z) => Axis(y, 0, 1, 0) * Axis(x, 1, 0, 0) * Axis(z, 0, 0, 1);
        public static Quaternion Euler(Vector3 e) => Euler(e.x, e.y, e.z);

        public Vector3 eulerAngles
        {
            get
            {
                Vector3 f = this * Vector3.forward, u = this * Vector3.up, r = this * new Vector3(1, 0, 0);
                return new Vector3(Wrap(MathF.Asin(Mathf.Clamp(-f.y, -1, 1))), Wrap(MathF.Atan2(f.x, f.z)), Wrap(MathF.Atan2(r.y, u.y)));
            }
        }

        static float Wrap(float rad)
        {
            float d = MathF.Round(rad * Mathf.Rad2Deg, 4);
            return d < 0 ? d + 360 : d == 360 ? 0 : d;
        }

        public static Quaternion LookRotation(Vector3 f)
        {
            if (f.magnitude < 1e-6f) return identity;
            return Euler(-MathF.Asin(f.y / f.magnitude) * Mathf.Rad2Deg, MathF.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new Color(0, 0, 0);
        public static Color white => new Color(1, 1, 1);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:0.000}, {1:0.000}, {2:0.000}, {3:0.000})", r, g, b, a);
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;
        public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
    }

    public static class Random
    {
        /// <summary>
        /// The fixed seed gives the same sequence on every run, unlike Unity, which seeds itself at
        /// startup.
        /// </summary>
        static readonly System.Random rng = new System.Random(1);
        public static int Range(int min, int max) => rng.Next(min, max);
    }

    public static class Time
    {
        public static float timeScale = 1, deltaTime, time;
    }

    /// <summary>
    /// Only A, unlike Unity's full list of keys.
    /// </summary>
    public enum KeyCode { A }

    /// <summary>Input as the host sets it: what is held now, against what was held last frame.</summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseHeld;
        public static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        static bool mouseWas;
        static HashSet<KeyCode> keysWere = new HashSet<KeyCode>();
        public static bool GetKey(KeyCode k) => keysHeld.Contains(k);
        public static bool GetKeyDown(KeyCode k) => keysHeld.Contains(k) && !keysWere.Contains(k);
        /// <summary>
        /// The button number is ignored, unlike Unity, which tracks each button.
        /// </summary>
        public static bool GetMouseButton(int b) => mouseHeld;
        public static bool GetMouseButtonDown(int b) => mouseHeld && !mouseWas;
        public static bool GetMouseButtonUp(int b) => !mouseHeld && mouseWas;
        internal static void EndFrame() { mouseWas = mouseHeld; keysWere = new HashSet<KeyCode>(keysHeld); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed size, where Unity reports the actual window.
        /// </summary>
        public static int width = 1280, height = 720;
    }

    /// <summary>Lasts between runs in a small text file, a key and a value a line.</summary>
    public static class PlayerPrefs
    {
        public static string path = "playerprefs.txt";
        static Dictionary<string, string> values;
        static string loaded;

        static Dictionary<string, string> Values
        {
            get
            {
                if (loaded != path)
                {
                    loaded = path;
                    values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('\t', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
                }
                return values;
            }
        }

        static void Set(string key, string value)
        {
            Values[key] = value;
            // Each set rewrites the whole file at once, where Unity writes to disk on quit or on
            // Save.
            File.WriteAllLines(path, values.Select(p => p.Key + "\t" + p.Value));
        }

        static string Get(string key, object def) => Values.TryGetValue(key, out var v) ? v : Convert.ToString(def, CultureInfo.InvariantCulture);
        public static string GetString(string key, string def = "") => Get(key, def);
        public static int GetInt(string key, int def = 0) => int.Parse(Get(key, def), CultureInfo.InvariantCulture);
        public static float GetFloat(string key, float def = 0) => float.Parse(Get(key, def), CultureInfo.InvariantCulture);
        public static void SetString(string key, string value) => Set(key, value);
        public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute { }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class Object
    {
        public virtual string name { get; set; }
        internal Object Copy() => (Object)MemberwiseClone();
        /// <summary>
        /// A component passed here becomes null, unlike Unity, which destroys that component.
        /// </summary>
        public static void Destroy(Object obj, float t = 0) => Engine.Destroy(obj as GameObject, t);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var copy = Engine.Clone(original as GameObject, null);
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy as T;
        }

        /// <summary>Every component of type T on an active object; the frame loop's hot path too.</summary>
        public static T[] FindObjectsOfType<T>()
        {
            var found = new List<T>();
            foreach (var o in Engine.objects)
                if (o.activeInHierarchy)
                    foreach (var c in o.components)
                        if (c is T t) found.Add(t);
            return found.ToArray();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        internal bool destroyed;
        internal readonly List<Component> components = new List<Component>();
        public readonly Transform transform;

        public GameObject(string name, bool rect = false)
        {
            this.name = name;
            transform = rect ? new RectTransform() : new Transform();
            transform.gameObject = this;
            components.Add(transform);
            Engine.objects.Add(this);
        }

        public void SetActive(bool value) => activeSelf = value;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;
        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T t) return t;
            return default;
        }

        public T[] GetComponents<T>() => components.OfType<T>().ToArray();

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            var own = GetComponent<T>();
            return own != null ? own : transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            return c;
        }

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal readonly List<Transform> children = new List<Transform>();
        public Transform parent { get; private set; }

        /// <summary>Keeps the local values, as the host lays a scene out.</summary>
        public void SetParent(Transform p)
        {
            // Unlike Unity's SetParent(p), which keeps the world position.
            parent?.children.Remove(this);
            parent = p;
            p?.children.Add(this);
        }

        public int childCount => children.Count;
        public Transform GetChild(int i) => children[i];
        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition);
            set
            {
                if (parent == null) { localPosition = value; return; }
                var l = Quaternion.Inverse(parent.rotation) * (value - parent.position);
                var s = parent.lossyScale;
                localPosition = new Vector3(l.x / s.x, l.y / s.y, l.z / s.z);
            }
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 forward => rotation * Vector3.forward;
        public void Translate(Vector3 v) => position += rotation * v;
        public void Rotate(float x, float y, float z) => localRotation = localRotation * Quaternion.Euler(x, y, z);
    }

    public class RectTransform : Transform { }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field: changing it sends no OnEnable or OnDisable, unlike Unity.
        /// </summary>
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        public void StartCoroutine(System.Collections.IEnumerator routine) => Engine.Run(this, routine);
        public void Invoke(string method, float time) => Engine.Invoke(this, method, time);
        /// <summary>
        /// Writes to standard error, where Unity writes to its log.
        /// </summary>
        public static void print(object message) => Console.Error.WriteLine(message);
    }

    public class Material
    {
        public Color color = Color.white;
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// Nothing moves the object by this velocity, unlike Unity's physics.
        /// </summary>
        public Vector3 velocity;
    }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// As with Rigidbody, this velocity never moves the object here.
        /// </summary>
        public Vector2 velocity;

        // A force acts on a mass of 1 over one of Unity's default 0.02 s physics steps.
        public void AddForce(Vector2 force) => velocity += force * 0.02f;
    }

    public class CharacterController : Component
    {
        /// <summary>
        /// No gravity, collision or grounding: it moves on x and z only and always returns true,
        /// where Unity applies gravity and returns whether the controller is grounded.
        /// </summary>
        public bool SimpleMove(Vector3 speed)
        {
            transform.position += new Vector3(speed.x, 0, speed.z) * Time.deltaTime;
            return true;
        }
    }

    public class AudioSource : Component
    {
        public int plays;
        /// <summary>
        /// Only counts calls; no sound plays.
        /// </summary>
        public void Play() => plays++;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class ParticleSystem : Component
    {
        public float startSizeMultiplier = 1;
        public MainModule main => new MainModule { system = this };

        public struct MainModule
        {
            internal ParticleSystem system;
            public float startSizeMultiplier { get => system.startSizeMultiplier; set => system.startSizeMultiplier = value; }
        }
    }

    /// <summary>A sphere: radius times the largest lossy scale, around the object's position.</summary>
    public class Collider : Component
    {
        public float radius = 0.5f;
        public bool isTrigger;

        internal float worldRadius
        {
            get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); }
        }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public static class Physics
    {
        /// <summary>The nearest sphere that the ray enters within maxDistance; spheres that hold
        /// the ray's start are ignored.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance)
        {
            hit = default;
            var d = direction / direction.magnitude;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                var oc = origin - c.transform.position;
                float r = c.worldRadius, b = Vector3.Dot(oc, d), q = Vector3.Dot(oc, oc) - r * r;
                if (q <= 0 || b * b - q < 0) continue;
                float t = -b - MathF.Sqrt(b * b - q);
                if (t >= 0 && t <= maxDistance && (hit.collider == null || t < hit.distance))
                    hit = new RaycastHit { collider = c, distance = t };
            }
            return hit.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60;
        public static Camera main => Engine.objects.Where(o => o.tag == "MainCamera" && o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float h = l.z * MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2), w = h * Screen.width / Screen.height;
            return new Vector3(0.5f + l.x / w / 2, 0.5f + l.y / h / 2, l.z);
        }

        public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
    }
}
