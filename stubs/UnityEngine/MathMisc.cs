// Stand-in for the Unity engine (UnityEngine): maths types Color, Rect, Ray, Random, AnimationCurve and Keyframe.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public Color(float r, float g, float b) : this(r, g, b, 1f) { }

        public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
        public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
        public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
        public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
        public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
        }
    }

    public struct Ray
    {
        private Vector3 _direction;

        public Vector3 origin;

        // Always of length 1, as in Unity.
        public Vector3 direction
        {
            get { return _direction; }
            set { _direction = value.normalized; }
        }

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            _direction = direction.normalized;
        }
    }

    // Deterministic: one generator with a fixed seed, so runs repeat exactly.
    public static class Random
    {
        private const int Seed = 12345;
        private static System.Random _rng = new System.Random(Seed);

        // Starts the sequence again (for the engine host between runs).
        internal static void ResetState() { _rng = new System.Random(Seed); }

        private static float Value01() { return (float)_rng.NextDouble(); }

        // Integer range: min inclusive, max exclusive; min when they are equal.
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return min + _rng.Next(max - min);
            return max + 1 + _rng.Next(min - max);
        }

        // Float range: both ends included.
        public static float Range(float min, float max) { return min + (max - min) * Value01(); }

        // A uniformly spread point inside the circle of radius 1.
        public static Vector2 insideUnitCircle
        {
            get
            {
                float angle = Value01() * 2f * Mathf.PI;
                float radius = (float)Math.Sqrt(Value01());
                return new Vector2(radius * Mathf.Cos(angle), radius * Mathf.Sin(angle));
            }
        }

        // A uniformly spread point on the sphere of radius 1.
        public static Vector3 onUnitSphere
        {
            get
            {
                float z = Value01() * 2f - 1f;
                float angle = Value01() * 2f * Mathf.PI;
                float s = (float)Math.Sqrt(Math.Max(0f, 1f - z * z));
                return new Vector3(s * Mathf.Cos(angle), s * Mathf.Sin(angle), z);
            }
        }
    }

    public struct Keyframe
    {
        public float time;
        public float value;
        public float inTangent;
        public float outTangent;

        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }
    }

    public class AnimationCurve
    {
        private Keyframe[] _keys;

        // Keys are kept in time order. An empty curve evaluates to 0.
        public AnimationCurve(params Keyframe[] keys)
        {
            _keys = keys == null ? new Keyframe[0] : (Keyframe[])keys.Clone();
            Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time));
        }

        // Cubic Hermite between neighbouring keys (out tangent of the left key, in tangent of the right key);
        // before the first key and after the last the curve holds their values. An infinite tangent makes a step.
        public float Evaluate(float time)
        {
            int n = _keys.Length;
            if (n == 0) return 0f;
            if (time <= _keys[0].time) return _keys[0].value;
            if (time >= _keys[n - 1].time) return _keys[n - 1].value;

            int i = 0;
            while (i < n - 2 && time >= _keys[i + 1].time) i++;
            Keyframe k0 = _keys[i];
            Keyframe k1 = _keys[i + 1];

            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;

            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }
    }
}
