// Stand-in for the Unity engine's math types (a host program, not rebuilt): only the members the
// game's scripts use.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float p_fX, float p_fY) { x = p_fX; y = p_fY; }

        public static Vector2 zero { get { return new Vector2(0, 0); } }
        public static Vector2 up { get { return new Vector2(0, 1); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }

        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
        public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
        public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
        public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
        /// <summary>
        /// Prints plain float text, e.g. (1, 2); Unity's ToString rounds to a fixed number of
        /// decimals.
        /// </summary>
        public override string ToString() { return "(" + x + ", " + y + ")"; }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float p_fX, float p_fY, float p_fZ = 0) { x = p_fX; y = p_fY; z = p_fZ; }

        public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
        public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
        public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
        public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
        public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
        public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
    }

    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity { get { return new Quaternion(); } }
        /// <summary>
        /// Keeps the angles as given, so Euler(0, 0, -90).eulerAngles stays (0, 0, -90), where
        /// Unity gives (0, 0, 270).
        /// </summary>
        public static Quaternion Euler(Vector3 p_v3Euler) { return new Quaternion { eulerAngles = p_v3Euler }; }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float p_fR, float p_fG, float p_fB, float p_fA = 1) { r = p_fR; g = p_fG; b = p_fB; a = p_fA; }

        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color yellow { get { return new Color(1, 0.92f, 0.016f); } }
        public static Color white { get { return new Color(1, 1, 1); } }
    }

    public struct Bounds
    {
        public Vector3 size;

        /// <summary>
        /// Takes only a size; Unity's Bounds constructor takes a center and a size.
        /// </summary>
        public Bounds(Vector3 p_v3Size) { size = p_v3Size; }
    }

    public static class Mathf
    {
        public const float PI = (float)Math.PI;
        public const float Deg2Rad = PI / 180f;

        public static float Abs(float f) { return Math.Abs(f); }
        public static int Abs(int n) { return Math.Abs(n); }
        public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
        public static float Sin(float f) { return (float)Math.Sin(f); }
        public static float Cos(float f) { return (float)Math.Cos(f); }
        public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
    }

    /// <summary>Seeded by Host.Reset, so a run repeats.</summary>
    public static class Random
    {
        /// <summary>
        /// System.Random gives a different sequence from Unity's generator for the same seed.
        /// </summary>
        private static System.Random m_oRandom = new System.Random(1);

        public static void InitState(int p_nSeed) { m_oRandom = new System.Random(p_nSeed); }
        public static int Range(int p_nMin, int p_nMax) { return p_nMax <= p_nMin ? p_nMin : m_oRandom.Next(p_nMin, p_nMax); }
        /// <summary>
        /// Never returns p_fMax, since NextDouble stays below 1; Unity's float Range can return the
        /// maximum.
        /// </summary>
        public static float Range(float p_fMin, float p_fMax) { return p_fMin + (float)m_oRandom.NextDouble() * (p_fMax - p_fMin); }
    }
}
