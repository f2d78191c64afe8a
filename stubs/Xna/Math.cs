// Stand-in for the XNA Framework 3.1: vectors, matrices, colours, curves and bounds, with real math.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One, Two, Three, Four }

    public enum ContainmentType { Disjoint, Contains, Intersects }

    public static class MathHelper
    {
        public const float Pi = (float)Math.PI;
        public const float TwoPi = (float)(Math.PI * 2);
        public const float PiOver2 = (float)(Math.PI / 2);
        public const float PiOver4 = (float)(Math.PI / 4);

        public static float ToRadians(float degrees) { return degrees * Pi / 180f; }
        public static float Lerp(float value1, float value2, float amount) { return value1 + (value2 - value1) * amount; }
    }

    public struct Vector2
    {
        public float X, Y;
        public Vector2(float x, float y) { X = x; Y = y; }
        public static Vector2 Zero { get { return new Vector2(); } }
        public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.X + b.X, a.Y + b.Y); }
        public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.X - b.X, a.Y - b.Y); }
        public static Vector2 operator *(Vector2 a, float s) { return new Vector2(a.X * s, a.Y * s); }
        public static Vector2 operator /(Vector2 a, float s) { return new Vector2(a.X / s, a.Y / s); }
    }

    public struct Vector3
    {
        public float X, Y, Z;
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }
        public Vector3(float value) { X = Y = Z = value; }
        public Vector3(Vector2 xy, float z) { X = xy.X; Y = xy.Y; Z = z; }
        public static Vector3 Zero { get { return new Vector3(); } }
        public static Vector3 One { get { return new Vector3(1f); } }
        public static Vector3 Up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 Down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 Right { get { return new Vector3(1, 0, 0); } }
        public float Length() { return (float)Math.Sqrt(X * X + Y * Y + Z * Z); }
        public static float Dot(Vector3 a, Vector3 b) { return a.X * b.X + a.Y * b.Y + a.Z * b.Z; }
        public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.Y * b.Z - a.Z * b.Y, a.Z * b.X - a.X * b.Z, a.X * b.Y - a.Y * b.X); }
        public static Vector3 Normalize(Vector3 v) { return v / v.Length(); }
        public static float Distance(Vector3 a, Vector3 b) { return (a - b).Length(); }
        public static Vector3 Lerp(Vector3 a, Vector3 b, float amount) { return a + (b - a) * amount; }
        public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.X + b.X, a.Y + b.Y, a.Z + b.Z); }
        public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.X - b.X, a.Y - b.Y, a.Z - b.Z); }
        public static Vector3 operator -(Vector3 a) { return new Vector3(-a.X, -a.Y, -a.Z); }
        public static Vector3 operator *(Vector3 a, Vector3 b) { return new Vector3(a.X * b.X, a.Y * b.Y, a.Z * b.Z); }
        public static Vector3 operator *(Vector3 a, float s) { return new Vector3(a.X * s, a.Y * s, a.Z * s); }
        public static Vector3 operator *(float s, Vector3 a) { return a * s; }
        public static Vector3 operator /(Vector3 a, float s) { return new Vector3(a.X / s, a.Y / s, a.Z / s); }
    }

    public struct Vector4
    {
        public float X, Y, Z, W;
        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }
        public static Vector4 One { get { return new Vector4(1, 1, 1, 1); } }
    }

    public struct Quaternion
    {
        public float X, Y, Z, W;
        public Quaternion(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }

        public static Quaternion CreateFromYawPitchRoll(float yaw, float pitch, float roll)
        {
            double sr = Math.Sin(roll / 2), cr = Math.Cos(roll / 2);
            double sp = Math.Sin(pitch / 2), cp = Math.Cos(pitch / 2);
            double sy = Math.Sin(yaw / 2), cy = Math.Cos(yaw / 2);
            return new Quaternion((float)(cy * sp * cr + sy * cp * sr), (float)(sy * cp * cr - cy * sp * sr),
                                  (float)(cy * cp * sr - sy * sp * cr), (float)(cy * cp * cr + sy * sp * sr));
        }
    }

    /// <summary>Row-vector matrix as in XNA: a point is transformed by v * M.</summary>
    public struct Matrix
    {
        public float M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44;

        public static Matrix Identity
        {
            get { Matrix m = new Matrix(); m.M11 = m.M22 = m.M33 = m.M44 = 1; return m; }
        }

        public static Matrix CreateScale(float s) { return CreateScale(new Vector3(s)); }
        public static Matrix CreateScale(Vector3 s) { Matrix m = Identity; m.M11 = s.X; m.M22 = s.Y; m.M33 = s.Z; return m; }
        public static Matrix CreateTranslation(float x, float y, float z) { return CreateTranslation(new Vector3(x, y, z)); }
        public static Matrix CreateTranslation(Vector3 p) { Matrix m = Identity; m.M41 = p.X; m.M42 = p.Y; m.M43 = p.Z; return m; }

        public static Matrix CreateRotationX(float r)
        {
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            Matrix m = Identity; m.M22 = c; m.M23 = s; m.M32 = -s; m.M33 = c; return m;
        }

        public static Matrix CreateRotationY(float r)
        {
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            Matrix m = Identity; m.M11 = c; m.M13 = -s; m.M31 = s; m.M33 = c; return m;
        }

        public static Matrix CreateRotationZ(float r)
        {
            float c = (float)Math.Cos(r), s = (float)Math.Sin(r);
            Matrix m = Identity; m.M11 = c; m.M12 = s; m.M21 = -s; m.M22 = c; return m;
        }

        public static Matrix CreateFromQuaternion(Quaternion q)
        {
            float xx = q.X * q.X, yy = q.Y * q.Y, zz = q.Z * q.Z, xy = q.X * q.Y, zw = q.Z * q.W;
            float zx = q.Z * q.X, yw = q.Y * q.W, yz = q.Y * q.Z, xw = q.X * q.W;
            Matrix m = Identity;
            m.M11 = 1 - 2 * (yy + zz); m.M12 = 2 * (xy + zw); m.M13 = 2 * (zx - yw);
            m.M21 = 2 * (xy - zw); m.M22 = 1 - 2 * (zz + xx); m.M23 = 2 * (yz + xw);
            m.M31 = 2 * (zx + yw); m.M32 = 2 * (yz - xw); m.M33 = 1 - 2 * (yy + xx);
            return m;
        }

        public static Matrix CreateLookAt(Vector3 cameraPosition, Vector3 cameraTarget, Vector3 cameraUpVector)
        {
            Vector3 z = Vector3.Normalize(cameraPosition - cameraTarget);
            Vector3 x = Vector3.Normalize(Vector3.Cross(cameraUpVector, z));
            Vector3 y = Vector3.Cross(z, x);
            Matrix m = Identity;
            m.M11 = x.X; m.M12 = y.X; m.M13 = z.X;
            m.M21 = x.Y; m.M22 = y.Y; m.M23 = z.Y;
            m.M31 = x.Z; m.M32 = y.Z; m.M33 = z.Z;
            m.M41 = -Vector3.Dot(x, cameraPosition); m.M42 = -Vector3.Dot(y, cameraPosition); m.M43 = -Vector3.Dot(z, cameraPosition);
            return m;
        }

        /// <summary>
        /// No argument is checked here, whereas XNA throws ArgumentOutOfRangeException for a field
        /// of view outside (0, π), a non-positive near or far, or near not below far.
        /// </summary>
        public static Matrix CreatePerspectiveFieldOfView(float fieldOfView, float aspectRatio, float near, float far)
        {
            float yScale = 1f / (float)Math.Tan(fieldOfView / 2);
            Matrix m = new Matrix();
            m.M11 = yScale / aspectRatio; m.M22 = yScale;
            m.M33 = far / (near - far); m.M34 = -1;
            m.M43 = near * far / (near - far);
            return m;
        }

        public static Matrix operator *(Matrix a, Matrix b)
        {
            float[] x = a.ToArray(), y = b.ToArray(), r = new float[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    for (int k = 0; k < 4; k++)
                        r[i * 4 + j] += x[i * 4 + k] * y[k * 4 + j];
            return FromArray(r);
        }

        float[] ToArray()
        {
            return new float[] { M11, M12, M13, M14, M21, M22, M23, M24, M31, M32, M33, M34, M41, M42, M43, M44 };
        }

        static Matrix FromArray(float[] r)
        {
            return new Matrix { M11 = r[0], M12 = r[1], M13 = r[2], M14 = r[3], M21 = r[4], M22 = r[5], M23 = r[6], M24 = r[7],
                                M31 = r[8], M32 = r[9], M33 = r[10], M34 = r[11], M41 = r[12], M42 = r[13], M43 = r[14], M44 = r[15] };
        }
    }

    /// <summary>A colour packed in four bytes, so vertex structs keep XNA's sizes.</summary>
    public struct Color
    {
        byte r, g, b, a;

        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a)
        {
            this.r = (byte)Math.Clamp(r, 0, 255); this.g = (byte)Math.Clamp(g, 0, 255);
            this.b = (byte)Math.Clamp(b, 0, 255); this.a = (byte)Math.Clamp(a, 0, 255);
        }
        public Color(Vector3 v) : this(v.X, v.Y, v.Z, 1f) { }
        public Color(Vector4 v) : this(v.X, v.Y, v.Z, v.W) { }
        Color(float r, float g, float b, float a) : this((int)(r * 255 + .5f), (int)(g * 255 + .5f), (int)(b * 255 + .5f), (int)(a * 255 + .5f)) { }

        public byte R { get { return r; } }
        public byte G { get { return g; } }
        public byte B { get { return b; } }
        public byte A { get { return a; } }

        public Vector4 ToVector4() { return new Vector4(r / 255f, g / 255f, b / 255f, a / 255f); }

        public static Color Lerp(Color c1, Color c2, float amount)
        {
            return new Color((int)MathHelper.Lerp(c1.r, c2.r, amount), (int)MathHelper.Lerp(c1.g, c2.g, amount),
                             (int)MathHelper.Lerp(c1.b, c2.b, amount), (int)MathHelper.Lerp(c1.a, c2.a, amount));
        }

        public static Color White { get { return new Color(255, 255, 255); } }
        public static Color Black { get { return new Color(0, 0, 0); } }
        public static Color Red { get { return new Color(255, 0, 0); } }
        public static Color Green { get { return new Color(0, 128, 0); } }
        public static Color Blue { get { return new Color(0, 0, 255); } }
        public static Color Yellow { get { return new Color(255, 255, 0); } }
        public static Color Cyan { get { return new Color(0, 255, 255); } }
        public static Color LightGreen { get { return new Color(144, 238, 144); } }
        public static Color DarkBlue { get { return new Color(0, 0, 139); } }
        public static Color Purple { get { return new Color(128, 0, 128); } }
        public static Color Brown { get { return new Color(165, 42, 42); } }
    }

    public struct Rectangle
    {
        public int X, Y, Width, Height;
        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }
    }

    public struct BoundingSphere
    {
        public Vector3 Center;
        public float Radius;
        public BoundingSphere(Vector3 center, float radius) { Center = center; Radius = radius; }

        public ContainmentType Contains(Vector3 point)
        {
            Vector3 d = point - Center;
            return Vector3.Dot(d, d) <= Radius * Radius ? ContainmentType.Contains : ContainmentType.Disjoint;
        }
    }

    /// <summary>
    /// XNA also offers Cycle, CycleOffset, Oscillate and Linear. Evaluate here never reads PreLoop
    /// or PostLoop and always holds the end values, as Constant does.
    /// </summary>
    public enum CurveLoopType { Constant }

    public enum CurveContinuity { Smooth, Step }

    public class CurveKey
    {
        public CurveKey(float position, float value) : this(position, value, 0, 0, CurveContinuity.Smooth) { }
        public CurveKey(float position, float value, float tangentIn, float tangentOut, CurveContinuity continuity)
        {
            Position = position; Value = value; TangentIn = tangentIn; TangentOut = tangentOut; Continuity = continuity;
        }
        public float Position { get; private set; }
        public float Value { get; set; }
        public float TangentIn { get; set; }
        public float TangentOut { get; set; }
        public CurveContinuity Continuity { get; set; }
    }

    /// <summary>Keys kept sorted by position, as XNA keeps them.</summary>
    public class CurveKeyCollection : IEnumerable<CurveKey>
    {
        List<CurveKey> keys = new List<CurveKey>();
        public int Count { get { return keys.Count; } }
        public CurveKey this[int index] { get { return keys[index]; } }

        public void Add(CurveKey item)
        {
            int i = keys.Count;
            while (i > 0 && keys[i - 1].Position > item.Position) i--;
            keys.Insert(i, item);
        }

        public IEnumerator<CurveKey> GetEnumerator() { return keys.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return keys.GetEnumerator(); }
    }

    /// <summary>Hermite curve through its keys, held constant before the first key and after the last.</summary>
    public class Curve
    {
        public Curve() { Keys = new CurveKeyCollection(); }
        public CurveKeyCollection Keys { get; private set; }
        public CurveLoopType PreLoop { get; set; }
        public CurveLoopType PostLoop { get; set; }

        public float Evaluate(float position)
        {
            if (Keys.Count == 0) return 0;
            CurveKey first = Keys[0], last = Keys[Keys.Count - 1];
            if (position <= first.Position) return first.Value;
            if (position >= last.Position) return last.Value;
            int i = 1;
            while (Keys[i].Position < position) i++;
            CurveKey k0 = Keys[i - 1], k1 = Keys[i];
            if (k0.Continuity == CurveContinuity.Step) return k0.Value;
            float t = (position - k0.Position) / (k1.Position - k0.Position);
            float t2 = t * t, t3 = t2 * t;
            return (2 * t3 - 3 * t2 + 1) * k0.Value + (t3 - 2 * t2 + t) * k0.TangentOut
                 + (-2 * t3 + 3 * t2) * k1.Value + (t3 - t2) * k1.TangentIn;
        }
    }
}
