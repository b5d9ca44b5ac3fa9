// Stand-in for the Unity engine (which can't run here): its math types, only the members the game
// and its scenes use. The math hands on to System.Numerics.
using System;
using N = System.Numerics;

namespace UnityEngine {
    public struct Vector3 {
        public float x, y, z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 back => new Vector3(0, 0, -1);
        public float magnitude => V.Length();

        public static Vector3 operator +(Vector3 a, Vector3 b) => From(a.V + b.V);
        public static Vector3 operator -(Vector3 a, Vector3 b) => From(a.V - b.V);
        public static Vector3 operator *(Vector3 a, float d) => From(a.V * d);
        public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
        public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
        public override bool Equals(object o) => o is Vector3 v && v == this;
        /// <summary>
        /// Every vector hashes to 0 here, which keeps vectors that are equal under the approximate
        /// == in one bucket, while Unity computes its hash from the components.
        /// </summary>
        public override int GetHashCode() => 0;
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);

        internal N.Vector3 V => new N.Vector3(x, y, z);
        internal static Vector3 From(N.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
    }

    public struct Vector2 {
        public float x, y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
    }

    public struct Quaternion {
        internal N.Quaternion q;
        internal Quaternion(N.Quaternion q) { this.q = q; }
        internal static Quaternion identity => new Quaternion(N.Quaternion.Identity);
        internal Quaternion inverse => new Quaternion(N.Quaternion.Inverse(q));

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, new Vector3(0, 1, 0));

        /// <summary>Turns +z to forward and +y toward up.</summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
            N.Vector3 f = forward.V;
            if (f.LengthSquared() < 1e-12f)
                return identity;
            f = N.Vector3.Normalize(f);
            N.Vector3 r = N.Vector3.Cross(up.V, f);
            if (r.LengthSquared() < 1e-12f)
                r = N.Vector3.Cross(N.Vector3.UnitY, f);
            if (r.LengthSquared() < 1e-12f)
                r = N.Vector3.UnitX;
            r = N.Vector3.Normalize(r);
            N.Vector3 u = N.Vector3.Cross(f, r);
            return new Quaternion(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(
                r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)));
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) =>
            new Quaternion(N.Quaternion.Slerp(a.q, b.q, Mathf.Clamp(t, 0, 1)));

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);
        public static Vector3 operator *(Quaternion a, Vector3 v) => Vector3.From(N.Vector3.Transform(v.V, a.q));

        const float Deg = MathF.PI / 180;

        /// <summary>Unity's order: z, then x, then y.</summary>
        internal static Quaternion Euler(Vector3 e) =>
            new Quaternion(N.Quaternion.CreateFromYawPitchRoll(e.y * Deg, e.x * Deg, e.z * Deg));

        internal Vector3 euler {
            get {
                float x = q.X, y = q.Y, z = q.Z, w = q.W;
                return new Vector3(
                    Angle(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
                    Angle(MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
                    Angle(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));
            }
        }

        static float Angle(float radians) => (radians / Deg + 360) % 360;
    }

    public struct Color {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a = 1) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color red => new Color(1, 0, 0);
        public static Color blue => new Color(0, 0, 1);

        public static Color Lerp(Color x, Color y, float t) {
            t = Mathf.Clamp(t, 0, 1);
            return new Color(Mathf.Lerp(x.r, y.r, t), Mathf.Lerp(x.g, y.g, t), Mathf.Lerp(x.b, y.b, t), Mathf.Lerp(x.a, y.a, t));
        }

        /// <summary>
        /// Alpha is left out here, while Unity's Color.ToString prints it as a fourth value.
        /// </summary>
        public override string ToString() => $"({r:0.00}, {g:0.00}, {b:0.00})";
    }

    public struct Rect {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class Mathf {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
        /// <summary>
        /// Math.Clamp throws ArgumentException when min is greater than max, where Unity's
        /// Mathf.Clamp returns a value without throwing.
        /// </summary>
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static int Clamp(int value, int min, int max) => Math.Clamp(value, min, max);
        public static float Abs(float f) => Math.Abs(f);
    }

    public static class Random {
        static System.Random _random = new System.Random();

        public static void InitState(int seed) => _random = new System.Random(seed);
        /// <summary>
        /// NextDouble never returns 1, so value and the float Range never reach their upper end
        /// here, whereas Unity includes it.
        /// </summary>
        public static float value => (float)_random.NextDouble();
        public static int Range(int min, int max) => max > min ? _random.Next(min, max) : min;
        public static float Range(float min, float max) => min + value * (max - min);
        public static Quaternion rotation => Quaternion.Euler(new Vector3(Range(0f, 360), Range(0f, 360), Range(0f, 360)));

        public static Vector3 insideUnitSphere {
            get {
                while (true) {
                    Vector3 v = new Vector3(Range(-1f, 1), Range(-1f, 1), Range(-1f, 1));
                    if (v.magnitude <= 1)
                        return v;
                }
            }
        }
    }

    public struct Ray {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) {
            this.origin = origin;
            this.direction = direction * (1 / direction.magnitude);
        }

        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit {
        public Transform transform;
    }

    public struct LayerMask {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }
}
