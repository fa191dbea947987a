// Stand-in for the Unity engine: Transform with a parent, children and real position, rotation and
// scale math, and the value types the scripts use.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Keeps each transform's position, rotation and scale relative to its parent and derives world
    /// values by walking up the parent chain. TransformPoint scales, rotates and offsets a point at
    /// each level until it reaches the root. The world position and rotation setters run that chain
    /// backwards, so only the local fields are ever written.
    /// </summary>
    public enum Space { World, Self }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();
        Transform parentValue;
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => parentValue;
            set
            {
                // As in Unity, the world position and rotation are kept.
                var worldPosition = position;
                var worldRotation = rotation;
                // Only the world position and rotation are put back; localScale is left as it was.
                // Unity also adjusts localScale when parent is set, so that the world scale stays
                // the same. In this stub, an object moved under a scaled parent therefore changes
                // its world size.
                parentValue?.children.Remove(this);
                parentValue = value;
                value?.children.Add(this);
                position = worldPosition;
                rotation = worldRotation;
            }
        }

        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        public Vector3 TransformPoint(Vector3 p)
        {
            var local = localRotation * Vector3.Scale(localScale, p) + localPosition;
            return parentValue == null ? local : parentValue.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var inParent = parentValue == null ? p : parentValue.InverseTransformPoint(p);
            var unrotated = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(Divide(unrotated.x, localScale.x), Divide(unrotated.y, localScale.y), Divide(unrotated.z, localScale.z));
        }

        static float Divide(float a, float b) => b == 0 ? 0 : a / b;

        public Vector3 position
        {
            get => parentValue == null ? localPosition : parentValue.TransformPoint(localPosition);
            set => localPosition = parentValue == null ? value : parentValue.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentValue == null ? localRotation : parentValue.rotation * localRotation;
            set => localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value;
        }

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var turn = Quaternion.Euler(eulers.x, eulers.y, eulers.z);
            if (relativeTo == Space.Self) localRotation = localRotation * turn;
            else rotation = turn * rotation;
        }

        public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position, Vector3.up);
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);
        public float magnitude => (float)Math.Sqrt(Dot(this, this));
        public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = 2 * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }

        static Quaternion AngleAxis(float degrees, Vector3 axis)
        {
            double half = degrees * Math.PI / 360;
            float s = (float)Math.Sin(half);
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
        }

        // Unity turns about z, then x, then y.
        public static Quaternion Euler(float x, float y, float z) =>
            AngleAxis(y, Vector3.up) * AngleAxis(x, new Vector3(1, 0, 0)) * AngleAxis(z, Vector3.forward);

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

        // Normalised linear blend along the shorter way, with t clamped to 0..1, as Unity's Lerp.
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp(t, 0, 1);
            float sign = Dot(a, b) < 0 ? -1 : 1;
            var q = new Quaternion(a.x + (sign * b.x - a.x) * t, a.y + (sign * b.y - a.y) * t,
                a.z + (sign * b.z - a.z) * t, a.w + (sign * b.w - a.w) * t);
            return q.Normalized();
        }

        internal Quaternion Normalized()
        {
            float m = (float)Math.Sqrt(Dot(this, this));
            return m < 1e-6f ? identity : new Quaternion(x / m, y / m, z / m, w / m);
        }

        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            var f = forward.normalized;
            if (f.magnitude == 0) return identity;
            var r = Vector3.Cross(up, f).normalized;
            if (r.magnitude == 0) r = new Vector3(1, 0, 0);
            var u = Vector3.Cross(f, r);
            // Rotation matrix with columns r, u, f, turned into a quaternion.
            float trace = r.x + u.y + f.z;
            Quaternion q;
            if (trace > 0)
            {
                float s = (float)Math.Sqrt(trace + 1) * 2;
                q = new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, s / 4);
            }
            else if (r.x > u.y && r.x > f.z)
            {
                float s = (float)Math.Sqrt(1 + r.x - u.y - f.z) * 2;
                q = new Quaternion(s / 4, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
            }
            else if (u.y > f.z)
            {
                float s = (float)Math.Sqrt(1 + u.y - r.x - f.z) * 2;
                q = new Quaternion((u.x + r.y) / s, s / 4, (f.y + u.z) / s, (f.x - r.z) / s);
            }
            else
            {
                float s = (float)Math.Sqrt(1 + f.z - r.x - u.y) * 2;
                q = new Quaternion((f.x + r.z) / s, (f.y + u.z) / s, s / 4, (r.y - u.x) / s);
            }
            return q.Normalized();
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1) { }
        public static Color white => new Color(1, 1, 1, 1);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public static class Mathf
    {
        // Halves round to the even number, as in Unity.
        public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
    }

    public static class Random
    {
        static System.Random source = new System.Random();
        public static void InitState(int seed) => source = new System.Random(seed);
        // The int form leaves out its upper bound, the float form may return it.
        public static int Range(int min, int max) => max <= min ? min : source.Next(min, max);
        public static float Range(float min, float max) => min + (float)(source.Next(0, int.MaxValue) / (double)(int.MaxValue - 1)) * (max - min);

        // A uniformly random unit rotation.
        public static Quaternion rotation
        {
            get
            {
                double u1 = source.NextDouble(), u2 = source.NextDouble() * 2 * Math.PI, u3 = source.NextDouble() * 2 * Math.PI;
                double a = Math.Sqrt(1 - u1), b = Math.Sqrt(u1);
                return new Quaternion((float)(a * Math.Sin(u2)), (float)(a * Math.Cos(u2)), (float)(b * Math.Sin(u3)), (float)(b * Math.Cos(u3)));
            }
        }
    }
}
