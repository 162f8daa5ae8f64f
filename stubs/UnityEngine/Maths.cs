// Plain stand-in for the engine: vectors, rotations and Mathf, handed on to System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine;

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    internal Vector3(N.Vector3 v) : this(v.X, v.Y, v.Z) { }
    internal N.Vector3 n => new(x, y, z);

    public static Vector3 zero => new(0, 0, 0);
    public static Vector3 right => new(1, 0, 0);
    public static Vector3 up => new(0, 1, 0);
    public static Vector3 forward => new(0, 0, 1);
    public float magnitude => n.Length();
    /// <summary>
    /// A zero vector gives NaN parts here; Unity returns zero for a vector too small to normalize.
    /// </summary>
    public Vector3 normalized => new(N.Vector3.Normalize(n));
    public void Normalize() { this = normalized; }
    public static float Dot(Vector3 a, Vector3 b) => N.Vector3.Dot(a.n, b.n);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.n + b.n);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.n - b.n);
    public static Vector3 operator -(Vector3 a) => new(-a.n);
    public static Vector3 operator *(Vector3 a, float d) => new(a.n * d);
    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

public struct Quaternion
{
    internal N.Quaternion n;

    Quaternion(N.Quaternion q) => n = q;

    public static Quaternion identity => new(N.Quaternion.Identity);

    // Turns z first, then x, then y, in degrees.
    public static Quaternion Euler(float x, float y, float z) => new(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));

    public Vector3 eulerAngles
    {
        get
        {
            Vector3 f = this * Vector3.forward;
            return new(Degrees(MathF.Asin(Math.Clamp(-f.y, -1, 1))), Degrees(MathF.Atan2(f.x, f.z)), Degrees(MathF.Atan2((this * Vector3.right).y, (this * Vector3.up).y)));
        }
    }

    static float Degrees(float radians) => (radians * Mathf.Rad2Deg + 360) % 360;

    public static Quaternion LookRotation(Vector3 forward) => Euler(MathF.Asin(-forward.normalized.y) * Mathf.Rad2Deg, MathF.Atan2(forward.x, forward.z) * Mathf.Rad2Deg, 0);

    public static Quaternion Inverse(Quaternion q) => new(N.Quaternion.Inverse(q.n));
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.n * b.n);
    public static Vector3 operator *(Quaternion q, Vector3 v) => new(N.Vector3.Transform(v.n, q.n));
}

public static class Mathf
{
    public const float Deg2Rad = MathF.PI / 180;
    public const float Rad2Deg = 180 / MathF.PI;
    public static float Abs(float f) => MathF.Abs(f);
    public static float Acos(float f) => MathF.Acos(f);
    public static float Cos(float f) => MathF.Cos(f);
    public static float Round(float f) => MathF.Round(f);
    public static int RoundToInt(float f) => (int)MathF.Round(f);
    public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);

    public static float MoveTowards(float current, float target, float maxDelta) => MathF.Abs(target - current) <= maxDelta ? target : current + MathF.Sign(target - current) * maxDelta;
}
