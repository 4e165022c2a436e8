// Stand-in for the Unity engine's player loop and physics, which do not run here. The host in
// example/ lays out a scene through Engine.build and steps it with Engine.Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1 / 60f;

        /// <summary>The host's builder: lays out the named scene.</summary>
        public static Action<string> build;
        internal static string scene;
        internal static string pending;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(MonoBehaviour owner, IEnumerator routine, double at)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
        static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        static readonly List<(GameObject target, double at)> destroys = new List<(GameObject, double)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static double now;

        public static void Load(string name)
        {
            objects.Clear();
            routines.Clear();
            invokes.Clear();
            destroys.Clear();
            contacts.Clear();
            scene = name;
            pending = null;
            build(name);
        }

        public static void Frame()
        {
            Time.deltaTime = FrameTime * Time.timeScale;
            now += Time.deltaTime;
            Time.time = (float)now;
            // Awake and OnEnable are never sent, unlike Unity, which sends them before Start.
            foreach (var b in Behaviours())
                if (!b.started && Live(b)) { b.started = true; Send(b, "Start"); }
            if (Time.timeScale > 0)
            {
                // FixedUpdate and physics run once a frame at 1/60 s, unlike Unity's default 0.02
                // s fixed step, which runs a varying number of them per frame.
                Each("FixedUpdate");
                Physics();
            }
            Each("Update");
            foreach (var i in invokes.Where(i => i.at <= now).ToList())
            {
                invokes.Remove(i);
                if (!i.owner.gameObject.destroyed) Send(i.owner, i.method);
            }
            foreach (var r in routines.Where(r => r.at <= now).ToList())
            {
                routines.Remove(r);
                if (r.owner.gameObject.activeInHierarchy) Run(r.owner, r.routine);
            }
            Each("LateUpdate");
            foreach (var d in destroys.Where(d => d.at <= now).ToList())
            {
                destroys.Remove(d);
                Remove(d.target);
            }
            if (pending != null) Load(pending);
            Input.EndFrame();
        }

        static MonoBehaviour[] Behaviours() => Object.FindObjectsOfType<MonoBehaviour>();

        static bool Live(MonoBehaviour b) => b.enabled && b.gameObject.activeInHierarchy;

        static void Each(string message)
        {
            foreach (var b in Behaviours())
                if (b.started && Live(b)) Send(b, message);
        }

        static void Send(MonoBehaviour b, string message, object arg = null)
        {
            var key = (b.GetType(), message);
            if (!methods.TryGetValue(key, out var m))
                methods[key] = m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { arg }, null);
        }

        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            // A yield of anything but WaitForSeconds is due at once and can resume in the same
            // frame after Update, unlike Unity, where yield return null waits for the next frame.
            if (routine.MoveNext())
                routines.Add((owner, routine, now + (routine.Current is WaitForSeconds w ? w.seconds : 0)));
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time) => invokes.Add((owner, method, now + time));

        internal static void Destroy(GameObject target, float time) => destroys.Add((target, now + time));

        static void Remove(GameObject g)
        {
            if (g.destroyed) return;
            g.destroyed = true;
            objects.Remove(g);
            foreach (var child in g.transform.children.ToList()) Remove(child.gameObject);
            g.transform.SetParent(null);
        }

        internal static GameObject Clone(GameObject g, Transform parent)
        {
            var copy = new GameObject(g.name, g.transform is RectTransform) { tag = g.tag };
            copy.SetActive(g.activeSelf);
            copy.transform.localPosition = g.transform.localPosition;
            copy.transform.localRotation = g.transform.localRotation;
            copy.transform.localScale = g.transform.localScale;
            copy.transform.SetParent(parent);
            foreach (var c in g.components.Where(c => !(c is Transform)))
            {
                // A shallow copy: fields that refer to the original's children or components still
                // point at the originals, unlike Unity's Instantiate, which remaps them to the
                // copy.
                var k = (Component)c.Copy();
                k.gameObject = copy;
                if (k is MonoBehaviour m) m.started = false;
                copy.components.Add(k);
            }
            foreach (var child in g.transform.children) Clone(child.gameObject, copy.transform);
            return copy;
        }

        /// <summary>Agents move, then touching spheres get their trigger or collision messages.</summary>
        static void Physics()
        {
            foreach (var agent in Object.FindObjectsOfType<NavMeshAgent>())
                if (agent.enabled) agent.Move(Time.deltaTime);
            var colliders = Object.FindObjectsOfType<Collider>();
            var centres = colliders.Select(c => c.transform.position).ToList();
            var radii = colliders.Select(c => c.worldRadius).ToList();
            var touching = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Length; i++)
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (Vector3.Distance(centres[i], centres[j]) >= radii[i] + radii[j]) continue;
                    touching.Add((a, b));
                    bool entered = !contacts.Contains((a, b));
                    // Triggers fire even when neither object has a Rigidbody, unlike Unity, which
                    // needs one on either side. Exit and collision-stay messages are never sent.
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (entered) { Notify(a, "OnTriggerEnter", b); Notify(b, "OnTriggerEnter", a); }
                        Notify(a, "OnTriggerStay", b);
                        Notify(b, "OnTriggerStay", a);
                    }
                    else if (entered && (Body(a) != null || Body(b) != null))
                    {
                        Notify(a, "OnCollisionEnter", b);
                        Notify(b, "OnCollisionEnter", a);
                    }
                }
            contacts = touching;
        }

        static Transform Body(Collider c)
        {
            for (var t = c.transform; t != null; t = t.parent)
                if (t.GetComponent<Rigidbody>() != null) return t;
            return null;
        }

        /// <summary>Every behaviour of the collider's object and of the parent that holds its
        /// Rigidbody gets the message, disabled ones too.</summary>
        static void Notify(Collider c, string message, Collider other)
        {
            var receivers = c.gameObject.components.OfType<MonoBehaviour>();
            var body = Body(c);
            if (body != null && body != c.transform) receivers = receivers.Concat(body.gameObject.components.OfType<MonoBehaviour>());
            foreach (var b in receivers.ToList()) Send(b, message, other);
        }
    }
}
