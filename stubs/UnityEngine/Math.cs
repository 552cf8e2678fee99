// Stands in for UnityEngine's value types: vectors, Quaternion, Matrix4x4, colors, Rect, Bounds, Ray, Mathf, Random.
using System;
using System.Globalization;

namespace UnityEngine {
  public static partial class Mathf {
    public const float PI = (float)Math.PI;
    public const float Deg2Rad = PI / 180f;
    public const float Rad2Deg = 180f / PI;
    /// <summary>
    /// Always the smallest denormal float here; Unity uses the smallest normal float instead on
    /// platforms that flush denormals to zero.
    /// </summary>
    public static readonly float Epsilon = float.Epsilon;
    public const float Infinity = float.PositiveInfinity;
    public const float NegativeInfinity = float.NegativeInfinity;

    public static float Abs(float f) { return Math.Abs(f); }
    public static int Abs(int i) { return Math.Abs(i); }
    public static float Sin(float f) { return (float)Math.Sin(f); }
    public static float Cos(float f) { return (float)Math.Cos(f); }
    public static float Tan(float f) { return (float)Math.Tan(f); }
    public static float Asin(float f) { return (float)Math.Asin(f); }
    public static float Acos(float f) { return (float)Math.Acos(f); }
    public static float Atan(float f) { return (float)Math.Atan(f); }
    public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
    public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
    public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
    public static float Exp(float p) { return (float)Math.Exp(p); }
    public static float Log(float f) { return (float)Math.Log(f); }
    public static float Log(float f, float p) { return (float)Math.Log(f, p); }
    public static float Log10(float f) { return (float)Math.Log10(f); }
    public static float Floor(float f) { return (float)Math.Floor(f); }
    public static float Ceil(float f) { return (float)Math.Ceiling(f); }
    public static float Round(float f) { return (float)Math.Round(f); }
    public static int FloorToInt(float f) { return (int)Math.Floor(f); }
    public static int CeilToInt(float f) { return (int)Math.Ceiling(f); }
    public static int RoundToInt(float f) { return (int)Math.Round(f); }
    public static float Sign(float f) { return f >= 0f ? 1f : -1f; }
    public static float Min(float a, float b) { return a < b ? a : b; }
    public static int Min(int a, int b) { return a < b ? a : b; }
    public static float Max(float a, float b) { return a > b ? a : b; }
    public static int Max(int a, int b) { return a > b ? a : b; }
    public static float Min(params float[] v) { float m = v.Length == 0 ? 0f : v[0]; foreach (float f in v) if (f < m) m = f; return m; }
    public static int Min(params int[] v) { int m = v.Length == 0 ? 0 : v[0]; foreach (int i in v) if (i < m) m = i; return m; }
    public static float Max(params float[] v) { float m = v.Length == 0 ? 0f : v[0]; foreach (float f in v) if (f > m) m = f; return m; }
    public static int Max(params int[] v) { int m = v.Length == 0 ? 0 : v[0]; foreach (int i in v) if (i > m) m = i; return m; }
    public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }
    public static int Clamp(int v, int min, int max) { return v < min ? min : v > max ? max : v; }
    public static float Clamp01(float v) { return v < 0f ? 0f : v > 1f ? 1f : v; }
    public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
    public static float InverseLerp(float a, float b, float v) { return a != b ? Clamp01((v - a) / (b - a)) : 0f; }
    public static float Repeat(float t, float length) { return Clamp(t - Floor(t / length) * length, 0f, length); }
    public static float PingPong(float t, float length) { t = Repeat(t, length * 2f); return length - Abs(t - length); }
    public static float DeltaAngle(float current, float target) { float d = Repeat(target - current, 360f); return d > 180f ? d - 360f : d; }
    public static float LerpAngle(float a, float b, float t) { return a + DeltaAngle(a, b) * Clamp01(t); }
    public static float MoveTowards(float current, float target, float maxDelta) {
      return Abs(target - current) <= maxDelta ? target : current + Sign(target - current) * maxDelta;
    }
    public static float SmoothStep(float from, float to, float t) {
      t = Clamp01(t);
      t = -2f * t * t * t + 3f * t * t;
      return to * t + from * (1f - t);
    }
    public static bool Approximately(float a, float b) { return Abs(b - a) < Max(1e-6f * Max(Abs(a), Abs(b)), Epsilon * 8f); }

    /// <summary>
    /// Not a member of Unity's Mathf: the ToString methods below use it to format with the
    /// invariant culture, so a point is the decimal separator on any locale.
    /// </summary>
    internal static string F(float f, string fmt) { return f.ToString(fmt, CultureInfo.InvariantCulture); }
  }

  public static partial class Random {
    /// <summary>
    /// Numbers come from System.Random with no given seed, so the sequences differ from those of
    /// Unity's own generator.
    /// </summary>
    static System.Random s_rng = new System.Random();
    /// <summary>
    /// Lies in [0, 1) here, as NextDouble never gives 1; Unity's Random.value can also return 1.
    /// </summary>
    public static float value { get { return (float)s_rng.NextDouble(); } }
    /// <summary>
    /// The result never reaches max here (for min 2 and max 5 it lies in [2, 5)); Unity's float
    /// Range includes max.
    /// </summary>
    public static float Range(float min, float max) { return min + (float)s_rng.NextDouble() * (max - min); }
    public static int Range(int min, int max) { return min < max ? s_rng.Next(min, max) : min > max ? s_rng.Next(max + 1, min + 1) : min; }
  }

  public partial struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public float this[int i] {
      get { return i == 0 ? x : i == 1 ? y : throw new IndexOutOfRangeException("Invalid Vector2 index!"); }
      set { if (i == 0) x = value; else if (i == 1) y = value; else throw new IndexOutOfRangeException("Invalid Vector2 index!"); }
    }
    public static Vector2 zero { get { return new Vector2(0f, 0f); } }
    public static Vector2 one { get { return new Vector2(1f, 1f); } }
    public static Vector2 up { get { return new Vector2(0f, 1f); } }
    public static Vector2 right { get { return new Vector2(1f, 0f); } }
    public float sqrMagnitude { get { return x * x + y * y; } }
    public float magnitude { get { return Mathf.Sqrt(x * x + y * y); } }
    public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
    public void Normalize() { this = normalized; }
    public void Set(float x, float y) { this.x = x; this.y = y; }
    public static float Dot(Vector2 a, Vector2 b) { return a.x * b.x + a.y * b.y; }
    public static float Distance(Vector2 a, Vector2 b) { return (a - b).magnitude; }
    public static float Angle(Vector2 from, Vector2 to) { return Mathf.Acos(Mathf.Clamp(Dot(from.normalized, to.normalized), -1f, 1f)) * Mathf.Rad2Deg; }
    public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp01(t); return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t); }
    public static Vector2 Scale(Vector2 a, Vector2 b) { return new Vector2(a.x * b.x, a.y * b.y); }

    public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
    public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
    public static Vector2 operator -(Vector2 a) { return new Vector2(-a.x, -a.y); }
    public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
    public static Vector2 operator *(float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
    public static Vector2 operator /(Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
    public static bool operator ==(Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 9.99999944e-11f; }
    public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
    public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
    public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
    public override string ToString() { return "(" + Mathf.F(x, "F1") + ", " + Mathf.F(y, "F1") + ")"; }
  }

  public partial struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public Vector3(float x, float y) { this.x = x; this.y = y; z = 0f; }
    public float this[int i] {
      get { return i == 0 ? x : i == 1 ? y : i == 2 ? z : throw new IndexOutOfRangeException("Invalid Vector3 index!"); }
      set { if (i == 0) x = value; else if (i == 1) y = value; else if (i == 2) z = value; else throw new IndexOutOfRangeException("Invalid Vector3 index!"); }
    }
    public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
    public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
    public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
    public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
    public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
    public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
    public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
    public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }
    public float sqrMagnitude { get { return x * x + y * y + z * z; } }
    public float magnitude { get { return Mathf.Sqrt(x * x + y * y + z * z); } }
    public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }
    public void Normalize() { this = normalized; }
    public void Set(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public void Scale(Vector3 s) { x *= s.x; y *= s.y; z *= s.z; }
    public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
    public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
    public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
    public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
    public static float Angle(Vector3 from, Vector3 to) { return Mathf.Acos(Mathf.Clamp(Dot(from.normalized, to.normalized), -1f, 1f)) * Mathf.Rad2Deg; }
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) { t = Mathf.Clamp01(t); return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t); }
    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDelta) {
      Vector3 d = target - current;
      float m = d.magnitude;
      return m <= maxDelta || m == 0f ? target : current + d / m * maxDelta;
    }
    public static Vector3 ClampMagnitude(Vector3 v, float max) { return v.sqrMagnitude > max * max ? v.normalized * max : v; }
    public static Vector3 Project(Vector3 v, Vector3 onNormal) {
      float sqr = Dot(onNormal, onNormal);
      return sqr < Mathf.Epsilon ? zero : onNormal * Dot(v, onNormal) / sqr;
    }
    public static Vector3 Min(Vector3 a, Vector3 b) { return new Vector3(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Min(a.z, b.z)); }
    public static Vector3 Max(Vector3 a, Vector3 b) { return new Vector3(Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y), Mathf.Max(a.z, b.z)); }

    public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
    public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
    public static Vector3 operator -(Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
    public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    public static Vector3 operator *(float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
    public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
    public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944e-11f; }
    public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
    public override string ToString() { return "(" + Mathf.F(x, "F1") + ", " + Mathf.F(y, "F1") + ", " + Mathf.F(z, "F1") + ")"; }
  }

  public partial struct Vector4 {
    public float x, y, z, w;
    public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public Vector4(float x, float y, float z) : this(x, y, z, 0f) { }
    public static Vector4 zero { get { return new Vector4(0f, 0f, 0f, 0f); } }
    public static Vector4 one { get { return new Vector4(1f, 1f, 1f, 1f); } }
    public float sqrMagnitude { get { return x * x + y * y + z * z + w * w; } }
    public float magnitude { get { return Mathf.Sqrt(sqrMagnitude); } }
    public static Vector4 operator +(Vector4 a, Vector4 b) { return new Vector4(a.x + b.x, a.y + b.y, a.z + b.z, a.w + b.w); }
    public static Vector4 operator -(Vector4 a, Vector4 b) { return new Vector4(a.x - b.x, a.y - b.y, a.z - b.z, a.w - b.w); }
    public static Vector4 operator *(Vector4 a, float d) { return new Vector4(a.x * d, a.y * d, a.z * d, a.w * d); }
    public static Vector4 operator /(Vector4 a, float d) { return new Vector4(a.x / d, a.y / d, a.z / d, a.w / d); }
    public static bool operator ==(Vector4 a, Vector4 b) { return (a - b).sqrMagnitude < 9.99999944e-11f; }
    public static bool operator !=(Vector4 a, Vector4 b) { return !(a == b); }
    public static implicit operator Vector4(Vector3 v) { return new Vector4(v.x, v.y, v.z, 0f); }
    public static implicit operator Vector3(Vector4 v) { return new Vector3(v.x, v.y, v.z); }
    public static implicit operator Vector4(Vector2 v) { return new Vector4(v.x, v.y, 0f, 0f); }
    public static implicit operator Vector2(Vector4 v) { return new Vector2(v.x, v.y); }
    public override string ToString() { return "(" + Mathf.F(x, "F1") + ", " + Mathf.F(y, "F1") + ", " + Mathf.F(z, "F1") + ", " + Mathf.F(w, "F1") + ")"; }
  }

  public partial struct Quaternion {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

    public static Quaternion AngleAxis(float angle, Vector3 axis) {
      Vector3 n = axis.normalized;
      float h = angle * Mathf.Deg2Rad * 0.5f, s = Mathf.Sin(h);
      return new Quaternion(n.x * s, n.y * s, n.z * s, Mathf.Cos(h));
    }
    // Unity's order: Z first, then X, then Y.
    public static Quaternion Euler(float x, float y, float z) {
      return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
    }
    public static Quaternion Euler(Vector3 e) { return Euler(e.x, e.y, e.z); }
    public Vector3 eulerAngles {
      get {
        float m12 = 2f * (y * z - w * x), m02 = 2f * (x * z + w * y), m22 = 1f - 2f * (x * x + y * y);
        float m10 = 2f * (x * y + w * z), m11 = 1f - 2f * (x * x + z * z);
        float m20 = 2f * (x * z - w * y), m00 = 1f - 2f * (y * y + z * z);
        float ex = Mathf.Asin(Mathf.Clamp(-m12, -1f, 1f)), ey, ez;
        if (Mathf.Abs(m12) < 0.99999f) { ey = Mathf.Atan2(m02, m22); ez = Mathf.Atan2(m10, m11); }
        else { ey = Mathf.Atan2(-m20, m00); ez = 0f; }
        return new Vector3(Deg360(ex), Deg360(ey), Deg360(ez));
      }
      set { this = Euler(value); }
    }
    // As Unity's MakePositive: a hair below 0 stays, so 0 does not turn into 360.
    static float Deg360(float rad) { float d = rad * Mathf.Rad2Deg, flip = -0.0001f * Mathf.Rad2Deg; return d < flip ? d + 360f : d > 360f + flip ? d - 360f : d; }

    public static Quaternion Inverse(Quaternion q) {
      float n = Dot(q, q);
      return n > 0f ? new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n) : q;
    }
    public static float Dot(Quaternion a, Quaternion b) { return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w; }
    public static float Angle(Quaternion a, Quaternion b) {
      float d = Mathf.Min(Mathf.Abs(Dot(a, b)), 1f);
      return d > 0.999999f ? 0f : Mathf.Acos(d) * 2f * Mathf.Rad2Deg;
    }
    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
      t = Mathf.Clamp01(t);
      float s = Dot(a, b) < 0f ? -1f : 1f;
      return Norm(new Quaternion(a.x + (s * b.x - a.x) * t, a.y + (s * b.y - a.y) * t, a.z + (s * b.z - a.z) * t, a.w + (s * b.w - a.w) * t));
    }
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
      t = Mathf.Clamp01(t);
      float d = Dot(a, b), s = 1f;
      if (d < 0f) { d = -d; s = -1f; }
      if (d > 0.9995f) return Lerp(a, b, t);
      float th = Mathf.Acos(d), sn = Mathf.Sin(th);
      float wa = Mathf.Sin((1f - t) * th) / sn, wb = s * Mathf.Sin(t * th) / sn;
      return new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
    }
    static Quaternion Norm(Quaternion q) {
      float m = Mathf.Sqrt(Dot(q, q));
      return m < Mathf.Epsilon ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) {
      return new Quaternion(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
        a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
        a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
        a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }
    public static Vector3 operator *(Quaternion q, Vector3 v) {
      float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
      float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2, xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
      float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
      return new Vector3(
        (1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
        (xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
        (xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
    }
    public static bool operator ==(Quaternion a, Quaternion b) { return Dot(a, b) > 0.999999f; }
    public static bool operator !=(Quaternion a, Quaternion b) { return !(a == b); }
    public override string ToString() { return "(" + Mathf.F(x, "F1") + ", " + Mathf.F(y, "F1") + ", " + Mathf.F(z, "F1") + ", " + Mathf.F(w, "F1") + ")"; }
  }

  public partial struct Matrix4x4 {
    public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

    public float this[int row, int column] { get { return this[row + column * 4]; } set { this[row + column * 4] = value; } }
    // Column-major, as in Unity.
    public float this[int i] {
      get {
        switch (i) {
          case 0: return m00; case 1: return m10; case 2: return m20; case 3: return m30;
          case 4: return m01; case 5: return m11; case 6: return m21; case 7: return m31;
          case 8: return m02; case 9: return m12; case 10: return m22; case 11: return m32;
          case 12: return m03; case 13: return m13; case 14: return m23; case 15: return m33;
          default: throw new IndexOutOfRangeException("Invalid matrix index!");
        }
      }
      set {
        switch (i) {
          case 0: m00 = value; break; case 1: m10 = value; break; case 2: m20 = value; break; case 3: m30 = value; break;
          case 4: m01 = value; break; case 5: m11 = value; break; case 6: m21 = value; break; case 7: m31 = value; break;
          case 8: m02 = value; break; case 9: m12 = value; break; case 10: m22 = value; break; case 11: m32 = value; break;
          case 12: m03 = value; break; case 13: m13 = value; break; case 14: m23 = value; break; case 15: m33 = value; break;
          default: throw new IndexOutOfRangeException("Invalid matrix index!");
        }
      }
    }
    public static Matrix4x4 zero { get { return new Matrix4x4(); } }
    public static Matrix4x4 identity { get { Matrix4x4 m = new Matrix4x4(); m.m00 = m.m11 = m.m22 = m.m33 = 1f; return m; } }

    public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s) {
      Vector3 c0 = q * Vector3.right * s.x, c1 = q * Vector3.up * s.y, c2 = q * Vector3.forward * s.z;
      Matrix4x4 m = new Matrix4x4();
      m.m00 = c0.x; m.m10 = c0.y; m.m20 = c0.z;
      m.m01 = c1.x; m.m11 = c1.y; m.m21 = c1.z;
      m.m02 = c2.x; m.m12 = c2.y; m.m22 = c2.z;
      m.m03 = pos.x; m.m13 = pos.y; m.m23 = pos.z; m.m33 = 1f;
      return m;
    }

    public Vector3 MultiplyPoint(Vector3 v) {
      Vector3 r = MultiplyPoint3x4(v);
      float w = m30 * v.x + m31 * v.y + m32 * v.z + m33;
      return r / w;
    }
    public Vector3 MultiplyPoint3x4(Vector3 v) { return MultiplyVector(v) + new Vector3(m03, m13, m23); }
    public Vector3 MultiplyVector(Vector3 v) {
      return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);
    }

    // Gauss-Jordan with partial pivoting; a singular matrix gives zero, as in Unity.
    public Matrix4x4 inverse {
      get {
        float[,] a = new float[4, 8];
        for (int r = 0; r < 4; r++) { for (int c = 0; c < 4; c++) a[r, c] = this[r, c]; a[r, r + 4] = 1f; }
        for (int c = 0; c < 4; c++) {
          int p = c;
          for (int r = c + 1; r < 4; r++) if (Math.Abs(a[r, c]) > Math.Abs(a[p, c])) p = r;
          if (a[p, c] == 0f) return zero;
          for (int k = 0; k < 8; k++) { float t = a[c, k]; a[c, k] = a[p, k]; a[p, k] = t; }
          float d = a[c, c];
          for (int k = 0; k < 8; k++) a[c, k] /= d;
          for (int r = 0; r < 4; r++) {
            if (r == c || a[r, c] == 0f) continue;
            float f = a[r, c];
            for (int k = 0; k < 8; k++) a[r, k] -= f * a[c, k];
          }
        }
        Matrix4x4 m = new Matrix4x4();
        for (int r = 0; r < 4; r++) for (int c = 0; c < 4; c++) m[r, c] = a[r, c + 4];
        return m;
      }
    }

    public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
      Matrix4x4 m = new Matrix4x4();
      for (int r = 0; r < 4; r++)
        for (int c = 0; c < 4; c++)
          m[r, c] = a[r, 0] * b[0, c] + a[r, 1] * b[1, c] + a[r, 2] * b[2, c] + a[r, 3] * b[3, c];
      return m;
    }
    public static Vector4 operator *(Matrix4x4 m, Vector4 v) {
      return new Vector4(
        m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
        m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
        m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
        m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);
    }
    public override string ToString() {
      string s = "";
      for (int r = 0; r < 4; r++)
        s += Mathf.F(this[r, 0], "F5") + "\t" + Mathf.F(this[r, 1], "F5") + "\t" + Mathf.F(this[r, 2], "F5") + "\t" + Mathf.F(this[r, 3], "F5") + "\n";
      return s;
    }
  }

  public partial struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public Color(float r, float g, float b) : this(r, g, b, 1f) { }
    public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
    public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
    public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
    public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
    public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
    public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
    public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
    public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
    public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
    public static Color grey { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
    public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }
    public static Color Lerp(Color a, Color b, float t) {
      t = Mathf.Clamp01(t);
      return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }
    public static Color operator +(Color a, Color b) { return new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a); }
    public static Color operator -(Color a, Color b) { return new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a); }
    public static Color operator *(Color a, Color b) { return new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a); }
    public static Color operator *(Color a, float d) { return new Color(a.r * d, a.g * d, a.b * d, a.a * d); }
    public static Color operator *(float d, Color a) { return new Color(a.r * d, a.g * d, a.b * d, a.a * d); }
    public static Color operator /(Color a, float d) { return new Color(a.r / d, a.g / d, a.b / d, a.a / d); }
    public static bool operator ==(Color a, Color b) { return (Vector4)a == (Vector4)b; }
    public static bool operator !=(Color a, Color b) { return !(a == b); }
    public static implicit operator Vector4(Color c) { return new Vector4(c.r, c.g, c.b, c.a); }
    public static implicit operator Color(Vector4 v) { return new Color(v.x, v.y, v.z, v.w); }
    public override string ToString() { return "RGBA(" + Mathf.F(r, "F3") + ", " + Mathf.F(g, "F3") + ", " + Mathf.F(b, "F3") + ", " + Mathf.F(a, "F3") + ")"; }
  }

  public partial struct Color32 {
    public byte r, g, b, a;
    public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static implicit operator Color(Color32 c) { return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f); }
    public static implicit operator Color32(Color c) {
      return new Color32((byte)Mathf.Round(Mathf.Clamp01(c.r) * 255f), (byte)Mathf.Round(Mathf.Clamp01(c.g) * 255f),
        (byte)Mathf.Round(Mathf.Clamp01(c.b) * 255f), (byte)Mathf.Round(Mathf.Clamp01(c.a) * 255f));
    }
    public override string ToString() { return "RGBA(" + r + ", " + g + ", " + b + ", " + a + ")"; }
  }

  public partial struct Rect {
    float m_x, m_y, m_width, m_height;
    public Rect(float x, float y, float width, float height) { m_x = x; m_y = y; m_width = width; m_height = height; }
    public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
    public static Rect MinMaxRect(float xmin, float ymin, float xmax, float ymax) { return new Rect(xmin, ymin, xmax - xmin, ymax - ymin); }
    public float x { get { return m_x; } set { m_x = value; } }
    public float y { get { return m_y; } set { m_y = value; } }
    public float width { get { return m_width; } set { m_width = value; } }
    public float height { get { return m_height; } set { m_height = value; } }
    public float xMin { get { return m_x; } set { float xmax = xMax; m_x = value; m_width = xmax - m_x; } }
    public float yMin { get { return m_y; } set { float ymax = yMax; m_y = value; m_height = ymax - m_y; } }
    public float xMax { get { return m_x + m_width; } set { m_width = value - m_x; } }
    public float yMax { get { return m_y + m_height; } set { m_height = value - m_y; } }
    public Vector2 position { get { return new Vector2(m_x, m_y); } set { m_x = value.x; m_y = value.y; } }
    public Vector2 size { get { return new Vector2(m_width, m_height); } set { m_width = value.x; m_height = value.y; } }
    public Vector2 center { get { return new Vector2(m_x + m_width / 2f, m_y + m_height / 2f); } set { m_x = value.x - m_width / 2f; m_y = value.y - m_height / 2f; } }
    public bool Contains(Vector2 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }
    public bool Contains(Vector3 p) { return Contains((Vector2)p); }
    public bool Overlaps(Rect o) { return o.xMax > xMin && o.xMin < xMax && o.yMax > yMin && o.yMin < yMax; }
    public static bool operator ==(Rect a, Rect b) { return a.m_x == b.m_x && a.m_y == b.m_y && a.m_width == b.m_width && a.m_height == b.m_height; }
    public static bool operator !=(Rect a, Rect b) { return !(a == b); }
    public override string ToString() {
      return "(x:" + Mathf.F(m_x, "F2") + ", y:" + Mathf.F(m_y, "F2") + ", width:" + Mathf.F(m_width, "F2") + ", height:" + Mathf.F(m_height, "F2") + ")";
    }
  }

  public partial struct Bounds {
    Vector3 m_center, m_extents;
    public Bounds(Vector3 center, Vector3 size) { m_center = center; m_extents = size * 0.5f; }
    public Vector3 center { get { return m_center; } set { m_center = value; } }
    public Vector3 extents { get { return m_extents; } set { m_extents = value; } }
    public Vector3 size { get { return m_extents * 2f; } set { m_extents = value * 0.5f; } }
    public Vector3 min { get { return m_center - m_extents; } set { SetMinMax(value, max); } }
    public Vector3 max { get { return m_center + m_extents; } set { SetMinMax(min, value); } }
    public void SetMinMax(Vector3 min, Vector3 max) { m_extents = (max - min) * 0.5f; m_center = min + m_extents; }
    public void Encapsulate(Vector3 p) { SetMinMax(Vector3.Min(min, p), Vector3.Max(max, p)); }
    public void Encapsulate(Bounds b) { Encapsulate(b.min); Encapsulate(b.max); }
    public void Expand(float amount) { m_extents += new Vector3(amount, amount, amount) * 0.5f; }
    public bool Contains(Vector3 p) {
      Vector3 lo = min, hi = max;
      return p.x >= lo.x && p.x <= hi.x && p.y >= lo.y && p.y <= hi.y && p.z >= lo.z && p.z <= hi.z;
    }
    public bool Intersects(Bounds b) {
      Vector3 lo = min, hi = max, blo = b.min, bhi = b.max;
      return lo.x <= bhi.x && hi.x >= blo.x && lo.y <= bhi.y && hi.y >= blo.y && lo.z <= bhi.z && hi.z >= blo.z;
    }
    public bool IntersectRay(Ray ray) { float d; return IntersectRay(ray, out d); }
    // Slab test; the distance is negative when the ray starts inside, as in Unity.
    public bool IntersectRay(Ray ray, out float distance) {
      float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
      Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
      distance = 0f;
      for (int i = 0; i < 3; i++) {
        if (Mathf.Abs(d[i]) < 1e-12f) {
          if (o[i] < lo[i] || o[i] > hi[i]) return false;
          continue;
        }
        float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
        if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
        if (t1 > tmin) tmin = t1;
        if (t2 < tmax) tmax = t2;
        if (tmin > tmax) return false;
      }
      if (tmax < 0f) return false;
      distance = tmin;
      return true;
    }
    public static bool operator ==(Bounds a, Bounds b) { return a.m_center == b.m_center && a.m_extents == b.m_extents; }
    public static bool operator !=(Bounds a, Bounds b) { return !(a == b); }
    public override string ToString() { return "Center: " + m_center + ", Extents: " + m_extents; }
  }

  public partial struct Ray {
    Vector3 m_origin, m_direction;
    public Ray(Vector3 origin, Vector3 direction) { m_origin = origin; m_direction = direction.normalized; }
    public Vector3 origin { get { return m_origin; } set { m_origin = value; } }
    public Vector3 direction { get { return m_direction; } set { m_direction = value.normalized; } }
    public Vector3 GetPoint(float distance) { return m_origin + m_direction * distance; }
    public override string ToString() { return "Origin: " + m_origin + ", Dir: " + m_direction; }
  }
}
