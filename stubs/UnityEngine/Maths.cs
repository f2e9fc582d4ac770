// A plain stand-in for the Unity engine, not the engine: the maths types that src/ uses.
using System;
using System.Diagnostics;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public static Vector3 zero => new Vector3(0, 0, 0);
    public float magnitude => MathF.Sqrt(Dot(this, this));
    public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
    public void Normalize() => this = this.normalized;
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator /(Vector3 a, float d) => a * (1 / d);
    public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
}

public struct Vector4
{
    public float x, y, z, w;

    public Vector4(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

    public static Vector4 zero => new Vector4();
}

// Rotations in degrees, turned in Unity's order: about z, then x, then y.
public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

    public static Quaternion Euler(Vector3 euler)
    {
        Vector3 h = euler * (MathF.PI / 360);
        return new Quaternion(0, MathF.Sin(h.y), 0, MathF.Cos(h.y)) * new Quaternion(MathF.Sin(h.x), 0, 0, MathF.Cos(h.x)) * new Quaternion(0, 0, MathF.Sin(h.z), MathF.Cos(h.z));
    }

    public static Quaternion LookRotation(Vector3 forward)
    {
        Vector3 f = forward.normalized;
        return Euler(new Vector3(MathF.Asin(-f.y), MathF.Atan2(f.x, f.z), 0) * (180 / MathF.PI));
    }

    public Vector3 eulerAngles
    {
        get
        {
            Vector3 degrees = new Vector3(
                MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1)),
                MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y)),
                MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))) * (180 / MathF.PI);
            return new Vector3((degrees.x + 360) % 360, (degrees.y + 360) % 360, (degrees.z + 360) % 360);
        }
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
        a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v)
    {
        Quaternion t = new Quaternion(q.y * v.z - q.z * v.y, q.z * v.x - q.x * v.z, q.x * v.y - q.y * v.x, 0);
        return v + new Vector3(q.w * t.x + q.y * t.z - q.z * t.y, q.w * t.y + q.z * t.x - q.x * t.z, q.w * t.z + q.x * t.y - q.y * t.x) * 2;
    }
}

public struct Color
{
    /// <summary>
    /// Has no alpha channel, unlike Unity's Color, which carries r, g, b and a.
    /// </summary>
    public float r, g, b;

    public Color(float r, float g, float b) => (this.r, this.g, this.b) = (r, g, b);

    public static Color red => new Color(1, 0, 0);
    public static Color black => new Color(0, 0, 0);
    public static Color gold => new Color(1, 0.843f, 0);
    public static Color aquamarine => new Color(0.498f, 1, 0.831f);
}

public struct Matrix4x4
{
    /// <summary>
    /// Returns an all-zero matrix here, unlike Unity, whose identity has ones on the diagonal.
    /// </summary>
    public static Matrix4x4 identity => new Matrix4x4();
}

public static class Mathf
{
    public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
}

public static class Time
{
    /// <summary>
    /// The clock starts when this class is initialised, not at application start as in Unity.
    /// </summary>
    static readonly Stopwatch clock = Stopwatch.StartNew();
    public static double realtimeSinceStartupAsDouble => clock.Elapsed.TotalSeconds;
}
