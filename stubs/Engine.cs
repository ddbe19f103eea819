// A plain stand-in for the Unity engine: the members the game's scripts use, and Engine, the frame loop the host drives.
using System.Reflection;
using Numerics = System.Numerics;

namespace UnityEngine;

public class Object
{
    public string name;
    internal virtual bool Alive => true;

    public static bool operator ==(Object a, Object b) => ReferenceEquals(a?.Alive == true ? a : null, b?.Alive == true ? b : null);
    public static bool operator !=(Object a, Object b) => !(a == b);

    /// <summary>
    /// Only GameObjects can be destroyed or kept here: passing a component makes the cast throw,
    /// whereas Unity's Destroy removes just that component.
    /// </summary>
    public static void Destroy(Object obj, float t = 0) => ((GameObject)obj).doomAt = Math.Min(((GameObject)obj).doomAt, Time.time + t);
    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

    /// <summary>
    /// Copies only the root's own components, shallowly, and no children, whereas Unity clones the
    /// whole hierarchy and points references within it at the copies.
    /// </summary>
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        var from = (GameObject)original;
        var clone = new GameObject(from.name + "(Clone)") { tag = from.tag };
        (clone.t.parent, clone.t.localScale, clone.t.position, clone.t.rotation) = (parent, from.t.localScale, position, rotation);
        foreach (var c in from.components.Skip(1))
        {
            var copy = (Component)c.MemberwiseClone();
            copy.gameObject = clone;
            clone.components.Add(copy);
        }
        clone.components.ForEach(c => Engine.Send(c, "Awake"));
        return clone;
    }
}

public class MissingReferenceException(string message) : Exception(message);

public class GameObject : Object
{
    public string tag = "Untagged";
    internal readonly List<Component> components = new();
    internal bool dead, kept;
    internal float doomAt = float.MaxValue;
    internal Transform t;
    internal override bool Alive => !dead;

    public GameObject(string name, params Type[] components)
    {
        this.name = name;
        Add(t = new Transform());
        foreach (var type in components) Add((Component)Activator.CreateInstance(type));
        Engine.live.Add(this);
    }

    public Transform transform => dead ? throw new MissingReferenceException(name + " has been destroyed.") : t;
    public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public T GetComponentInChildren<T>() => Tree().SelectMany(g => g.components).OfType<T>().FirstOrDefault();
    /// <summary>
    /// A tag that is not defined gives null here, unlike Unity, which throws; a defined tag no
    /// object carries gives null in both.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) => Engine.live.FirstOrDefault(g => g.tag == tag);
    internal IEnumerable<GameObject> Tree() => t.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

    Component Add(Component c)
    {
        c.gameObject = this;
        components.Add(c);
        Engine.Send(c, "Awake");
        return c;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    internal override bool Alive => gameObject.Alive;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Behaviour : Component { public bool enabled = true; }

public class MonoBehaviour : Behaviour
{
    internal bool started;
    public void Invoke(string methodName, float time) => InvokeRepeating(methodName, time, -1);
    public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.invokes.Add((this, methodName, Time.time + time, repeatRate));
    public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(c => c.target == this && c.method == methodName);
}

public class Transform : Component
{
    internal Vector3 localPosition;
    internal Quaternion localRotation = new(0, 0, 0, 1);
    public Vector3 localScale = Vector3.one;
    Transform up;
    internal readonly List<Transform> children = new();

    public Transform parent
    {
        get => up;
        set { up?.children.Remove(this); up = value; value?.children.Add(this); }
    }

    public Vector3 position
    {
        get => up == null ? localPosition : up.position + up.rotation * localPosition;
        set => localPosition = up == null ? value : Quaternion.Inverse(up.rotation) * (value - up.position);
    }

    public Quaternion rotation
    {
        get => up == null ? localRotation : up.rotation * localRotation;
        set => localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value;
    }

    public void Rotate(Vector3 eulers) => localRotation *= Quaternion.Euler(eulers);
    public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
}

public class RectTransform : Transform;

public static class Time { public static float deltaTime; internal static float time; }

public static class Input { internal static string key; public static bool GetKey(string name) => key == name; }

public static class Debug { public static void Log(object message) => Console.Error.WriteLine(message); }

public static class Resources { public static Object Load(string path) => Engine.prefabs.GetValueOrDefault(path); }

public static class Random
{
    public static int Range(int min, int max) => System.Random.Shared.Next(min, max);
    /// <summary>
    /// Draws from NextSingle, which stays below 1, while Unity's float Range includes the maximum.
    /// </summary>
    public static float Range(float min, float max) => min + System.Random.Shared.NextSingle() * (max - min);
}

/// <summary>
/// Values live only in memory for this process, where Unity's PlayerPrefs persist between runs.
/// </summary>
public static class PlayerPrefs
{
    static readonly Dictionary<string, float> floats = new();
    public static float GetFloat(string key) => floats.GetValueOrDefault(key);
    public static void SetFloat(string key, float value) => floats[key] = value;
}

public static class Engine
{
    public static readonly List<GameObject> live = new();
    public static readonly List<(string name, Action build)> scenes = new();
    public static string scene;
    internal static int? next;
    internal static readonly Dictionary<string, GameObject> prefabs = new();
    internal static readonly List<(MonoBehaviour target, string method, float due, float repeat)> invokes = new();
    static readonly HashSet<(Collider2D, Collider2D)> touching = new();

    public static void Prefab(GameObject prefab) => live.Remove(prefabs[prefab.name] = prefab);

    public static void Step(float deltaTime, string key = null)
    {
        (Time.deltaTime, Time.time, Input.key) = (deltaTime, Time.time + deltaTime, key);
        Physics();
        for (int i = 0; i < live.Count; i++)
            foreach (var c in live[i].components.OfType<MonoBehaviour>().Where(c => c.enabled && c.gameObject.doomAt > Time.time).ToList())
            {
                if (!c.started) Send(c, "Start");
                c.started = true;
                Send(c, "Update");
            }
        foreach (var c in invokes.Where(c => c.due <= Time.time).ToList())
        {
            invokes.Remove(c);
            if (c.repeat >= 0 && c.target.Alive) invokes.Add(c with { due = c.due + c.repeat });
            if (c.target.Alive) Send(c.target, c.method);
        }
        live.Where(g => g.doomAt <= Time.time).ToList().ForEach(Kill);
        if (next is not int n) return;
        next = null;
        live.Where(g => g.t.parent == null && !g.kept).ToList().ForEach(Kill);
        scene = scenes[n].name;
        scenes[n].build();
    }

    static void Kill(GameObject g)
    {
        g.t.parent = null;
        foreach (var o in g.Tree().ToList())
        {
            o.dead = true;
            live.Remove(o);
        }
    }

    static void Physics()
    {
        var all = live.SelectMany(g => g.components).ToList();
        // Bodies move by velocity alone, with no gravity or drag, whereas Unity's Rigidbody2D
        // falls under gravity by default.
        foreach (var body in all.OfType<Rigidbody2D>()) body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
        bool On(Collider2D c) => c.enabled && c.gameObject.doomAt > Time.time;
        var colliders = all.OfType<Collider2D>().Where(On).ToList();
        foreach (var a in colliders)
            foreach (var b in colliders.SkipWhile(c => c != a).Skip(1))
            {
                bool body = a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null;
                // Every collider is a circle whose diameter is its object's localScale.x, whatever
                // its type, and only enter messages are sent; Unity uses the real shapes and also
                // sends stay and exit messages.
                if (!body || !On(a) || !On(b) || (a.transform.position - b.transform.position).magnitude * 2 >= a.transform.localScale.x + b.transform.localScale.x)
                    touching.Remove((a, b));
                else if (touching.Add((a, b)))
                    foreach (var (self, other) in new[] { (a, b), (b, a) })
                        foreach (var c in self.gameObject.components.ToList())
                            if (a.isTrigger || b.isTrigger) Send(c, "OnTriggerEnter2D", other);
                            else Send(c, "OnCollisionEnter2D", new Collision2D(other.gameObject));
            }
    }

    internal static void Send(Component c, string method, params object[] args)
    {
        try { (c as MonoBehaviour)?.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args); }
        catch (TargetInvocationException e) { Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
    }
}

public struct Vector2(float x, float y)
{
    public float x = x, y = y;
    public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
    public static Vector2 operator *(Vector2 a, float d) => new(a.x * d, a.y * d);
}

public struct Vector3(float x, float y, float z)
{
    public float x = x, y = y, z = z;
    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 one => new(1, 1, 1);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static implicit operator Vector3(Vector2 v) => new(v.x, v.y, 0);
    public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
    public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
}

public struct Quaternion(float x, float y, float z, float w)
{
    public float x = x, y = y, z = z, w = w;
    Numerics.Quaternion Numeric => new(x, y, z, w);
    static Quaternion From(Numerics.Quaternion q) => new(q.X, q.Y, q.Z, q.W);
    public static Quaternion Inverse(Quaternion q) => From(Numerics.Quaternion.Inverse(q.Numeric));
    public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.Numeric * b.Numeric);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var r = Numerics.Vector3.Transform(new(v.x, v.y, v.z), q.Numeric);
        return new(r.X, r.Y, r.Z);
    }

    public static Quaternion Euler(Vector3 euler)
    {
        var r = euler * (MathF.PI / 180);
        return From(Numerics.Quaternion.CreateFromYawPitchRoll(r.y, r.x, r.z));
    }

    public Vector3 eulerAngles => new(
        Degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
        Degrees(MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
        Degrees(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));

    static float Degrees(float radians) => (radians * 180 / MathF.PI + 360) % 360;
}

public struct Color(float r, float g, float b, float a = 1)
{
    public float r = r, g = g, b = b, a = a;
}

public enum ForceMode2D { Impulse }

public class Rigidbody2D : Component
{
    public float mass = 1;
    public Vector2 velocity;
    public void AddForce(Vector2 force, ForceMode2D mode) => velocity += force * (1 / mass);
}

public class Collider2D : Behaviour
{
    public bool isTrigger;
}

public class CircleCollider2D : Collider2D;

public class PolygonCollider2D : Collider2D;

public class Collision2D(GameObject other)
{
    public GameObject gameObject => other;
}

public class Sprite : Object;

public class SpriteRenderer : Component
{
    public Sprite sprite;
    public Color color = new(1, 1, 1);
}

public class Light : Behaviour
{
    public Color color;
    public float intensity = 1;
}

public class ParticleSystem : Component
{
    public MainModule main = new();
    public class MainModule { public Color startColor; }
}

public class AudioClip : Object;

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public float volume = 1;
    /// <summary>
    /// Plays nothing, unlike Unity, which plays the clip.
    /// </summary>
    public void Play() { }
}
