// Part of the plain stand-in for the Unity engine: the values, 2D contacts, renderers, lights and sound the scripts use.
using System;

namespace UnityEngine;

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
    public static Quaternion identity => new(0, 0, 0, 1);
    System.Numerics.Quaternion Numeric => new(x, y, z, w);
    static Quaternion From(System.Numerics.Quaternion q) => new(q.X, q.Y, q.Z, q.W);
    public static Quaternion Inverse(Quaternion q) => From(System.Numerics.Quaternion.Inverse(q.Numeric));
    public static Quaternion operator *(Quaternion a, Quaternion b) => From(a.Numeric * b.Numeric);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        var r = System.Numerics.Vector3.Transform(new(v.x, v.y, v.z), q.Numeric);
        return new(r.X, r.Y, r.Z);
    }

    // As in Unity: around z first, then x, then y.
    public static Quaternion Euler(Vector3 euler) => From(System.Numerics.Quaternion.CreateFromYawPitchRoll(euler.y * MathF.PI / 180, euler.x * MathF.PI / 180, euler.z * MathF.PI / 180));

    public Vector3 eulerAngles => new(
        Degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
        Degrees(MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
        Degrees(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));

    static float Degrees(float radians) => (radians * 180 / MathF.PI + 360) % 360;
}

public struct Color(float r, float g, float b, float a = 1)
{
    public float r = r, g = g, b = b, a = a;
    public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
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
    public Color color = new(1, 1, 1);
    public float intensity = 1;
}

public class ParticleSystem : Component
{
    Color startColor = new(1, 1, 1);
    public MainModule main => new(this);

    public readonly struct MainModule(ParticleSystem system)
    {
        public Color startColor { get => system.startColor; set => system.startColor = value; }
    }
}

public class AudioClip : Object;

public class AudioSource : Behaviour
{
    public AudioClip clip;
    public float volume = 1;
    public bool isPlaying;
    public void Play() => isPlaying = true;
}
