// A plain stand-in for the Unity engine, with only the members the game's scripts use; Engine is the frame loop that the host drives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    internal virtual bool Alive => true;

    // As in Unity, a destroyed object equals null.
    public static bool operator ==(Object a, Object b) => ReferenceEquals(a?.Alive == true ? a : null, b?.Alive == true ? b : null);
    public static bool operator !=(Object a, Object b) => !(a == b);

    public static void Destroy(Object obj, float t = 0) => ((GameObject)obj).doomAt = Math.Min(((GameObject)obj).doomAt, Time.time + t);
    public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;

    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent = null)
    {
        var from = (GameObject)original;
        var clone = new GameObject(from.name + "(Clone)") { tag = from.tag };
        (clone.t.parent, clone.t.localScale, clone.t.position, clone.t.rotation) = (parent, from.t.localScale, position, rotation);
        foreach (var c in from.components.Skip(1)) clone.components.Add(c.CopyTo(clone));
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

    internal Component CopyTo(GameObject owner)
    {
        var copy = (Component)MemberwiseClone();
        copy.gameObject = owner;
        return copy;
    }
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
    internal Quaternion localRotation = Quaternion.identity;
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
    static readonly System.Random random = new();
    public static int Range(int min, int max) => random.Next(min, max);
    public static float Range(float min, float max) => min + (float)random.NextDouble() * (max - min);
}

public static class PlayerPrefs
{
    static readonly Dictionary<string, float> floats = new();
    public static float GetFloat(string key) => floats.GetValueOrDefault(key);
    public static void SetFloat(string key, float value) => floats[key] = value;
}

// What Unity's player does for the scripts: the scenes in build order, the prefabs, and one frame at a time.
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
        foreach (var message in new[] { "Update", "LateUpdate" })
            for (int i = 0; i < live.Count; i++)
                foreach (var c in live[i].components.OfType<MonoBehaviour>().Where(c => c.enabled && c.gameObject.doomAt > Time.time).ToList())
                {
                    if (!c.started) Send(c, "Start");
                    c.started = true;
                    Send(c, message);
                }
        foreach (var c in invokes.Where(c => c.due <= Time.time).ToList())
        {
            invokes.Remove(c);
            if (c.repeat >= 0) invokes.Add(c with { due = c.due + c.repeat });
            if (c.target.Alive) Send(c.target, c.method);
        }
        live.Where(g => g.doomAt <= Time.time).ToList().ForEach(Kill);
        if (next is not int n) return;
        next = null;
        live.Where(g => g.t.parent == null && !g.kept).ToList().ForEach(Kill);
        (scene, _) = scenes[n];
        scenes[n].build();
    }

    static void Kill(GameObject g)
    {
        g.t.parent = null;
        foreach (var o in g.Tree().ToList()) (o.dead, _) = (true, live.Remove(o));
    }

    // Each collider is a circle of radius 0.5 x its object's scale; a contact needs a Rigidbody2D on one side.
    static void Physics()
    {
        var all = live.SelectMany(g => g.components).ToList();
        foreach (var body in all.OfType<Rigidbody2D>()) body.transform.position += (Vector3)(body.velocity * Time.deltaTime);
        bool On(Collider2D c) => c.enabled && c.gameObject.doomAt > Time.time;
        var colliders = all.OfType<Collider2D>().Where(On).ToList();
        foreach (var a in colliders)
            foreach (var b in colliders.SkipWhile(c => c != a).Skip(1))
            {
                bool body = a.GetComponent<Rigidbody2D>() != null || b.GetComponent<Rigidbody2D>() != null;
                float reach = (a.transform.localScale.x + b.transform.localScale.x) / 2;
                if (!body || !On(a) || !On(b) || (a.transform.position - b.transform.position).magnitude >= reach) touching.Remove((a, b));
                else if (touching.Add((a, b)))
                    foreach (var (self, other) in new[] { (a, b), (b, a) })
                        foreach (var c in self.gameObject.components.ToList())
                            if (a.isTrigger || b.isTrigger) Send(c, "OnTriggerEnter2D", other);
                            else Send(c, "OnCollisionEnter2D", new Collision2D(other.gameObject));
            }
    }

    // A message to a script, found by name as Unity does; an exception in it is a line in the log.
    internal static void Send(Component c, string method, params object[] args)
    {
        try { (c as MonoBehaviour)?.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args); }
        catch (TargetInvocationException e) { Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
    }
}
