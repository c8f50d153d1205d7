// A plain stand-in for the Unity engine: vectors, rotations, colours and the maths the scripts call.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => new(0, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public static Vector2 operator +(Vector2 a, Vector2 b) => new(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(float k, Vector2 a) => new(k * a.x, k * a.y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public float this[int i]
        {
            get => i == 0 ? x : i == 1 ? y : z;
            set { if (i == 0) x = value; else if (i == 1) y = value; else z = value; }
        }
        public static Vector3 zero => new(0, 0, 0);
        public static Vector3 one => new(1, 1, 1);
        public static Vector3 up => new(0, 1, 0);
        public static Vector3 forward => new(0, 0, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-6f ? this / magnitude : zero;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new(-a.x, -a.y, -a.z);
        public static Vector3 operator *(float k, Vector3 a) => new(k * a.x, k * a.y, k * a.z);
        public static Vector3 operator *(Vector3 a, float k) => k * a;
        public static Vector3 operator /(Vector3 a, float k) => new(a.x / k, a.y / k, a.z / k);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && this == v;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => $"({x:0.0}, {y:0.0}, {z:0.0})";
        public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 Cross(Vector3 a, Vector3 b) => new(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static float Angle(Vector3 a, Vector3 b) =>
            MathF.Acos(Math.Clamp(Dot(a.normalized, b.normalized), -1, 1)) * Mathf.Rad2Deg;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + Mathf.Clamp01(t) * (b - a);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new(0, 0, 0, 1);

        /// <summary>Turns about z, then x, then y, as Unity does.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            static Quaternion Axis(float deg, Vector3 a)
            {
                float h = deg * Mathf.Deg2Rad / 2;
                return new(a.x * MathF.Sin(h), a.y * MathF.Sin(h), a.z * MathF.Sin(h), MathF.Cos(h));
            }
            return Axis(y, Vector3.up) * Axis(x, new Vector3(1, 0, 0)) * Axis(z, Vector3.forward);
        }
        public static Quaternion LookRotation(Vector3 forward)
        {
            var f = forward.normalized;
            return Euler(-MathF.Asin(f.y) * Mathf.Rad2Deg, MathF.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0);
        }
        public static Quaternion Inverse(Quaternion q) => new(-q.x, -q.y, -q.z, q.w);
        public Vector3 eulerAngles
        {
            get
            {
                static float Wrap(float rad) => (rad * Mathf.Rad2Deg + 360) % 360;
                return new Vector3(Wrap(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
                    Wrap(MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y))),
                    Wrap(MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z))));
            }
        }
        public static Quaternion operator *(Quaternion a, Quaternion b) => new(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = 2 * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color black => new(0, 0, 0);
        public static Color white => new(1, 1, 1);
        public static Color grey => new(0.5f, 0.5f, 0.5f);
        public static Color red => new(1, 0, 0);
        public static Color operator *(float k, Color c) => new(k * c.r, k * c.g, k * c.b, k * c.a);
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity, Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;
        public static float Clamp(float v, float min, float max) => Math.Clamp(v, min, max);
        public static float Clamp01(float v) => Math.Clamp(v, 0, 1);
        public static float Abs(float v) => MathF.Abs(v);
        public static float Round(float v) => MathF.Round(v);
        public static float Pow(float v, float p) => MathF.Pow(v, p);
    }

    public struct Bounds
    {
        public Vector3 center, extents;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; extents = 0.5f * size; }
        public Vector3 min => center - extents;
        public Vector3 max => center + extents;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new() { value = v };
    }
}
