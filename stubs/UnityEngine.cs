// A stand-in for the Unity engine, which no registry serves: only the types and members that src/
// calls, and Engine, the engine's own side for the host (frames, plain circle physics, scenes, the
// mouse). It draws nothing and plays no sound.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Dead(Object o) => (object)o == null || o.destroyed;

        // A destroyed object equals null, as in the engine.
        public static bool operator ==(Object a, Object b) => Dead(a) ? Dead(b) : (object)a == b;
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static void Destroy(Object obj) => Engine.doomed.Add(obj);

        /// <summary>
        /// A Component argument throws InvalidCastException here, while Unity keeps the component's
        /// GameObject.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => ((GameObject)target).keep = true;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.transform.position = position;
            foreach (var component in original.components.Where(c => !(c is Transform)))
            {
                // The clone is shallow and gets no Awake: fields pointing at the original's
                // objects keep pointing there. Unity remaps references inside the copied hierarchy
                // and calls Awake on the copy's active behaviours.
                var clone = (Component)component.MemberwiseClone();
                clone.gameObject = copy;
                if (clone is MonoBehaviour behaviour) behaviour.started = false;
                copy.components.Add(clone);
            }
            foreach (Transform child in original.transform)
                Instantiate(child.gameObject, position + child.position - original.transform.position, rotation)
                    .transform.parent = copy.transform;
            return copy;
        }

        public static T FindObjectOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeSelf).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    }

    public class GameObject : Object
    {
        public Transform transform;
        public string tag = "Untagged";
        public bool activeSelf { get; private set; } = true;
        internal bool keep;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public bool CompareTag(string tag) => this.tag == tag;

        /// <summary>
        /// Only this flag changes, and no OnEnable or OnDisable is sent. Children stay live for
        /// Engine, unlike Unity, where an inactive parent deactivates its whole hierarchy.
        /// </summary>
        public void SetActive(bool value) => activeSelf = value;

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() where T : Component
        {
            var found = GetComponent<T>();
            foreach (Transform child in transform) found ??= child.gameObject.GetComponentInChildren<T>();
            return found;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Engine.Send(component, "Awake");
            return component;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(g => g.activeSelf && g.tag == tag).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() where T : Component => gameObject.GetComponentInChildren<T>();
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        /// <summary>Runs the routine to its first yield now; Engine resumes it in later frames.</summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext()) Engine.routines.Add((this, routine));
        }

        public void Invoke(string methodName, float time) => StartCoroutine(Later(methodName, time));

        IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Send(this, methodName);
        }
    }

    public class Transform : Component, IEnumerable
    {
        /// <summary>
        /// A world position only: moving a parent leaves its children where they are, unlike Unity,
        /// where children keep their offset from the parent.
        /// </summary>
        public Vector3 position;
        Transform parentTransform;
        readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
    }

    public abstract class YieldInstruction
    {
        internal abstract bool Waiting();
    }

    public class WaitForSeconds : YieldInstruction
    {
        float left;
        public WaitForSeconds(float seconds) { left = seconds; }
        internal override bool Waiting() => (left -= Time.deltaTime) > 0;
    }

    public class WaitForSecondsRealtime : YieldInstruction
    {
        float left;
        public WaitForSecondsRealtime(float time) { left = time; }
        internal override bool Waiting() => (left -= Engine.realDeltaTime) > 0;
    }

    public record struct Vector2(float x, float y)
    {
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : default;
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static Vector2 ClampMagnitude(Vector2 vector, float maxLength) =>
            vector.magnitude > maxLength ? vector.normalized * maxLength : vector;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    public record struct Vector3(float x, float y, float z)
    {
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public record struct Vector2Int(int x, int y);

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public record struct Color(float r, float g, float b, float a)
    {
        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0, 1);
        public static float Min(float a, float b) => Math.Min(a, b);
        public static float Max(float a, float b) => Math.Max(a, b);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float InverseLerp(float a, float b, float value) => a == b ? 0 : Clamp01((value - a) / (b - a));
        public static int FloorToInt(float f) => (int)MathF.Floor(f);
        public static int RoundToInt(float f) => (int)MathF.Round(f);
    }

    public static class Random
    {
        static readonly System.Random generator = new System.Random();
        public static float Range(float minInclusive, float maxInclusive) =>
            minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) =>
            maxExclusive > minInclusive ? generator.Next(minInclusive, maxExclusive) : minInclusive;
    }

    public static class Time
    {
        public static float deltaTime, time, timeScale = 1;
    }

    public static class Input
    {
        public static Vector3 mousePosition => Engine.mouse;
        /// <summary>
        /// Only button 0 exists here; every other button reads as never pressed, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && Engine.held;
        public static bool GetMouseButtonDown(int button) => GetMouseButton(button) && !Engine.wasHeld;
        public static bool GetMouseButtonUp(int button) => button == 0 && !Engine.held && Engine.wasHeld;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory for the process only, unlike Unity, which saves player prefs between
        /// runs.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue) => ints.TryGetValue(key, out var value) ? value : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
    }

    public static class Application
    {
        public static void Quit() => Engine.quit = true;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => (object)c != null);

        /// <summary>Orthographic, on an 800 x 600 screen.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) =>
            transform.position + (position - new Vector3(400, 300, 0)) * (orthographicSize / 300);
    }

    public enum ForceMode2D { Impulse }

    public class Rigidbody2D : Component
    {
        /// <summary>
        /// No gravity, drag or collision response: Engine.Physics only moves the body by its
        /// velocity. Unity pulls a dynamic body down and pushes touching colliders apart.
        /// </summary>
        public Vector2 velocity;
        public float mass = 1;
        public Vector2 position => transform.position;
        public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force / mass;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
    }

    public class Collision2D
    {
        public GameObject gameObject;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public class TrailRenderer : Component
    {
        public float time = 5;
        /// <summary>
        /// emitting is never read, and points come only from AddPosition. Unity's trail adds points
        /// itself as its object moves while emitting.
        /// </summary>
        public bool emitting = true;
        readonly List<(Vector3 position, float added)> points = new List<(Vector3, float)>();

        /// <summary>The points younger than time.</summary>
        public int positionCount => points.Count(p => Time.time - p.added < time);
        public void Clear() => points.Clear();
        public void AddPosition(Vector3 position) => points.Add((position, Time.time));
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        float level = 1;
        bool paused;

        public float volume { get => level; set => level = Mathf.Clamp01(value); }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Play sets isPlaying even without a clip, and nothing ever ends it, unlike Unity, where a
        /// clip that does not loop stops at its end.
        /// </summary>
        public void Play() { isPlaying = true; paused = false; }
        public void Pause() { paused |= isPlaying; isPlaying = false; }
        public void UnPause() { isPlaying |= paused; paused = false; }
    }

    /// <summary>
    /// The engine's own side, for the host: the build list of scenes, the frame loop, circle physics and
    /// the mouse.
    /// </summary>
    public static class Engine
    {
        public static List<GameObject> objects = new List<GameObject>();
        public static Action[] scenes;
        public static int scene, pending = -1;
        public static Vector3 mouse;
        public static bool held, quit;
        internal static bool wasHeld;
        internal static float realDeltaTime;
        internal static List<Object> doomed = new List<Object>();
        internal static List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)>();
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        /// <summary>A GameObject kept outside the scene, for Instantiate to copy.</summary>
        public static GameObject Prefab(string name)
        {
            var prefab = new GameObject(name);
            objects.Remove(prefab);
            return prefab;
        }

        /// <summary>Destroys the scene but what DontDestroyOnLoad keeps, then builds scene index.</summary>
        public static void Load(int index)
        {
            foreach (var g in objects.Where(g => !g.keep).ToList()) Kill(g);
            scene = index;
            pending = -1;
            scenes[index]();
            Flush();
        }

        public static void Step(float seconds)
        {
            realDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            var due = routines.ToList();
            Each("Start");
            Physics();
            Each("Update");
            foreach (var r in due)
                if (r.owner == null || !(r.routine.Current is YieldInstruction wait && wait.Waiting()) && !r.routine.MoveNext())
                    routines.Remove(r);
            Each("LateUpdate");
            Flush();
            if (pending >= 0) Load(pending);
            wasHeld = held;
        }

        internal static void Send(Component target, string message, object argument = null) =>
            target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, argument == null ? null : new[] { argument }, null);

        static bool Live(Behaviour b) => b != null && b.enabled && b.gameObject.activeSelf;

        static IEnumerable<MonoBehaviour> Behaviours(GameObject g) => g.components.OfType<MonoBehaviour>().ToList();

        /// <summary>Start goes once to each behaviour not started yet; other messages only to started ones.</summary>
        static void Each(string message)
        {
            foreach (var b in objects.ToList().SelectMany(Behaviours))
            {
                if (!Live(b) || (message == "Start") == b.started) continue;
                b.started = true;
                Send(b, message);
            }
        }

        /// <summary>
        /// Moves each body by its velocity, then tells both objects of each pair of circles that starts to
        /// overlap, one of them on a body: once for each other object a frame.
        /// </summary>
        static void Physics()
        {
            var live = objects.Where(g => g.activeSelf).ToList();
            foreach (var body in live.Select(g => g.GetComponent<Rigidbody2D>()).Where(b => (object)b != null))
                body.transform.position += (Vector3)(body.velocity * Time.deltaTime);

            var circles = live.SelectMany(g => g.components.OfType<CircleCollider2D>()).Where(c => c.enabled).ToList();
            var moving = circles.Select(c => c.GetComponent<Rigidbody2D>() != null).ToArray();
            var now = new HashSet<(Collider2D, Collider2D)>();
            var met = new List<(Collider2D, Collider2D)>();
            for (int i = 0; i < circles.Count; i++)
                for (int j = i + 1; j < circles.Count; j++)
                {
                    CircleCollider2D a = circles[i], b = circles[j];
                    if (!moving[i] && !moving[j] || a.gameObject == b.gameObject
                        || Vector2.Distance(a.transform.position, b.transform.position) >= a.radius + b.radius) continue;
                    now.Add((a, b));
                    // Only the start of an overlap is reported. Unity also sends the Stay and Exit
                    // messages for triggers and collisions, which never come here.
                    if (!touching.Contains((a, b))) met.Add((a, b));
                }
            touching = now;

            var told = new HashSet<(GameObject, GameObject, bool)>();
            foreach (var (a, b) in met)
            {
                bool trigger = a.isTrigger || b.isTrigger;
                Tell(a, b, trigger, told);
                Tell(b, a, trigger, told);
            }
        }

        static void Tell(Collider2D self, Collider2D other, bool trigger, HashSet<(GameObject, GameObject, bool)> told)
        {
            if (!told.Add((self.gameObject, other.gameObject, trigger))) return;
            foreach (var b in Behaviours(self.gameObject).Where(Live))
                if (trigger) Send(b, "OnTriggerEnter2D", other);
                else Send(b, "OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
        }

        static void Flush()
        {
            var list = doomed.ToList();
            doomed.Clear();
            foreach (var o in list) Kill(o);
        }

        /// <summary>
        /// No OnDestroy is sent to the removed behaviours, unlike Unity.
        /// </summary>
        static void Kill(Object o)
        {
            o.destroyed = true;
            if (o is Component component)
            {
                component.gameObject.components.Remove(component);
                return;
            }
            var g = (GameObject)o;
            objects.Remove(g);
            g.transform.parent = null;
            foreach (Transform child in g.transform) Kill(child.gameObject);
            foreach (var c in g.components) c.destroyed = true;
        }
    }
}
