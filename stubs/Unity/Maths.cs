// Stand-in for Unity's UnityEngine maths types (not Unity): a plain stand-in holding Vector2, Vector3,
// Quaternion, Matrix4x4, Color, Color32, Mathf and Random, with only what the game scripts, the
// example host and the tests use. Rotations follow Unity's conventions (Euler order Z, then X, then Y).
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0f, 0f);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

        public override bool Equals(object other) => other is Vector2 v && x == v.x && y == v.y;
        public override int GetHashCode() => HashCode.Combine(x, y);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0f, 0f, 0f);
        public static Vector3 one => new Vector3(1f, 1f, 1f);

        public float magnitude => (float)Math.Sqrt((double)x * x + (double)y * y + (double)z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);

        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 d = target - current;
            float dist = d.magnitude;
            if (dist <= maxDistanceDelta || dist == 0f)
            {
                return target;
            }
            return current + d / dist * maxDistanceDelta;
        }

        public override bool Equals(object other) => other is Vector3 v && x == v.x && y == v.y && z == v.z;
        public override int GetHashCode() => HashCode.Combine(x, y, z);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
    }

    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        /// <summary>Rotation about Z, then X, then Y (q = qY * qX * qZ), angles in degrees.</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * Math.PI / 360.0, hy = y * Math.PI / 360.0, hz = z * Math.PI / 360.0;
            double sx = Math.Sin(hx), cx = Math.Cos(hx);
            double sy = Math.Sin(hy), cy = Math.Cos(hy);
            double sz = Math.Sin(hz), cz = Math.Cos(hz);
            // qY * qX
            double ax = cy * sx, ay = sy * cx, az = -sy * sx, aw = cy * cx;
            // (qY * qX) * qZ, with qZ = (0, 0, sz, cz)
            double rx = ax * cz + ay * sz;
            double ry = ay * cz - ax * sz;
            double rz = aw * sz + az * cz;
            double rw = aw * cz - az * sz;
            return new Quaternion((float)rx, (float)ry, (float)rz, (float)rw);
        }

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        /// <summary>The inverse of Euler: degrees, each in [0, 360).</summary>
        public Vector3 eulerAngles
        {
            get
            {
                double qx = x, qy = y, qz = z, qw = w;
                double n = Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
                if (n < 1e-12)
                {
                    return Vector3.zero;
                }
                qx /= n; qy /= n; qz /= n; qw /= n;
                double m00 = 1 - 2 * (qy * qy + qz * qz);
                double m02 = 2 * (qx * qz + qw * qy);
                double m10 = 2 * (qx * qy + qw * qz);
                double m11 = 1 - 2 * (qx * qx + qz * qz);
                double m12 = 2 * (qy * qz - qw * qx);
                double m20 = 2 * (qx * qz - qw * qy);
                double m22 = 1 - 2 * (qx * qx + qy * qy);
                double ex, ey, ez;
                if (m12 < 0.999999 && m12 > -0.999999)
                {
                    ex = Math.Asin(-m12);
                    ey = Math.Atan2(m02, m22);
                    ez = Math.Atan2(m10, m11);
                }
                else
                {
                    ex = m12 <= -0.999999 ? Math.PI / 2 : -Math.PI / 2;
                    ey = Math.Atan2(-m20, m00);
                    ez = 0;
                }
                return new Vector3(WrapDegrees(ex), WrapDegrees(ey), WrapDegrees(ez));
            }
        }

        static float WrapDegrees(double radians)
        {
            double d = radians * 180.0 / Math.PI;
            d %= 360.0;
            if (d < 0)
            {
                d += 360.0;
            }
            float f = (float)d;
            return f >= 360f ? 0f : f;
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            double ax = a.x, ay = a.y, az = a.z, aw = a.w;
            double bx = b.x, by = b.y, bz = b.z, bw = b.w;
            return new Quaternion(
                (float)(aw * bx + ax * bw + ay * bz - az * by),
                (float)(aw * by + ay * bw + az * bx - ax * bz),
                (float)(aw * bz + az * bw + ax * by - ay * bx),
                (float)(aw * bw - ax * bx - ay * by - az * bz));
        }

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            double qx = q.x, qy = q.y, qz = q.z, qw = q.w;
            // t = 2 * cross(q.xyz, v); v' = v + w * t + cross(q.xyz, t)
            double tx = 2 * (qy * v.z - qz * v.y);
            double ty = 2 * (qz * v.x - qx * v.z);
            double tz = 2 * (qx * v.y - qy * v.x);
            return new Vector3(
                (float)(v.x + qw * tx + (qy * tz - qz * ty)),
                (float)(v.y + qw * ty + (qz * tx - qx * tz)),
                (float)(v.z + qw * tz + (qx * ty - qy * tx)));
        }

        public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

        public static Quaternion Inverse(Quaternion q)
        {
            float n = Dot(q, q);
            if (n < 1e-12f)
            {
                return identity;
            }
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        public static float Angle(Quaternion a, Quaternion b)
        {
            double d = Math.Min(Math.Abs((double)Dot(a, b)), 1.0);
            return d > 0.999999 ? 0f : (float)(Math.Acos(d) * 2.0 * 180.0 / Math.PI);
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => SlerpUnclamped(a, b, Mathf.Clamp01(t));

        public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            double ax = a.x, ay = a.y, az = a.z, aw = a.w;
            double bx = b.x, by = b.y, bz = b.z, bw = b.w;
            double cos = ax * bx + ay * by + az * bz + aw * bw;
            if (cos < 0)
            {
                cos = -cos;
                bx = -bx; by = -by; bz = -bz; bw = -bw;
            }
            double k0, k1;
            if (cos > 0.9999)
            {
                k0 = 1 - t;
                k1 = t;
            }
            else
            {
                double angle = Math.Acos(Math.Min(cos, 1.0));
                double sin = Math.Sin(angle);
                k0 = Math.Sin((1 - t) * angle) / sin;
                k1 = Math.Sin(t * angle) / sin;
            }
            double rx = ax * k0 + bx * k1, ry = ay * k0 + by * k1, rz = az * k0 + bz * k1, rw = aw * k0 + bw * k1;
            double n = Math.Sqrt(rx * rx + ry * ry + rz * rz + rw * rw);
            return new Quaternion((float)(rx / n), (float)(ry / n), (float)(rz / n), (float)(rw / n));
        }

        public override bool Equals(object other) => other is Quaternion q && x == q.x && y == q.y && z == q.z && w == q.w;
        public override int GetHashCode() => HashCode.Combine(x, y, z, w);
        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
    }

    public struct Matrix4x4
    {
        public float m00, m01, m02, m03;
        public float m10, m11, m12, m13;
        public float m20, m21, m22, m23;
        public float m30, m31, m32, m33;

        public static Matrix4x4 identity
        {
            get
            {
                Matrix4x4 m = new Matrix4x4();
                m.m00 = m.m11 = m.m22 = m.m33 = 1f;
                return m;
            }
        }

        float[] ToArray() => new[] { m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33 };

        static Matrix4x4 FromArray(float[] a) => new Matrix4x4
        {
            m00 = a[0], m01 = a[1], m02 = a[2], m03 = a[3],
            m10 = a[4], m11 = a[5], m12 = a[6], m13 = a[7],
            m20 = a[8], m21 = a[9], m22 = a[10], m23 = a[11],
            m30 = a[12], m31 = a[13], m32 = a[14], m33 = a[15]
        };

        /// <summary>Translation * rotation * scale.</summary>
        public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            float x = q.x, y = q.y, z = q.z, w = q.w;
            Matrix4x4 m = new Matrix4x4();
            m.m00 = (1 - 2 * (y * y + z * z)) * s.x;
            m.m01 = 2 * (x * y - w * z) * s.y;
            m.m02 = 2 * (x * z + w * y) * s.z;
            m.m10 = 2 * (x * y + w * z) * s.x;
            m.m11 = (1 - 2 * (x * x + z * z)) * s.y;
            m.m12 = 2 * (y * z - w * x) * s.z;
            m.m20 = 2 * (x * z - w * y) * s.x;
            m.m21 = 2 * (y * z + w * x) * s.y;
            m.m22 = (1 - 2 * (x * x + y * y)) * s.z;
            m.m03 = pos.x;
            m.m13 = pos.y;
            m.m23 = pos.z;
            m.m33 = 1f;
            return m;
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            float[] x = a.ToArray();
            float[] y = b.ToArray();
            float[] r = new float[16];
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    float sum = 0f;
                    for (int k = 0; k < 4; k++)
                    {
                        sum += x[i * 4 + k] * y[k * 4 + j];
                    }
                    r[i * 4 + j] = sum;
                }
            }
            return FromArray(r);
        }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture,
            "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n{4:F5}\t{5:F5}\t{6:F5}\t{7:F5}\n{8:F5}\t{9:F5}\t{10:F5}\t{11:F5}\n{12:F5}\t{13:F5}\t{14:F5}\t{15:F5}\n",
            m00, m01, m02, m03, m10, m11, m12, m13, m20, m21, m22, m23, m30, m31, m32, m33);
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public Color(float r, float g, float b)
            : this(r, g, b, 1f)
        {
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f, 1f);
        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color green => new Color(0f, 1f, 0f, 1f);
        public static Color blue => new Color(0f, 0f, 1f, 1f);
        public static Color yellow => new Color(1f, 0.921568632f, 0.0156862754f, 1f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color clear => new Color(0f, 0f, 0f, 0f);

        public static Color Lerp(Color a, Color b, float t) => LerpUnclamped(a, b, Mathf.Clamp01(t));
        public static Color LerpUnclamped(Color a, Color b, float t) =>
            new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);

        public override bool Equals(object other) => other is Color c && r == c.r && g == c.g && b == c.b && a == c.a;
        public override int GetHashCode() => HashCode.Combine(r, g, b, a);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
    }

    public struct Color32
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);

        public static implicit operator Color32(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0}, {1}, {2}, {3})", r, g, b, a);
    }

    public static class Mathf
    {
        public static float Abs(float f) => Math.Abs(f);
        public static float Min(float a, float b) => a < b ? a : b;
        public static float Max(float a, float b) => a > b ? a : b;
        public static float Floor(float f) => (float)Math.Floor(f);

        public static float Clamp(float value, float min, float max) => value < min ? min : (value > max ? max : value);
        public static int Clamp(int value, int min, int max) => value < min ? min : (value > max ? max : value);
        public static float Clamp01(float value) => value < 0f ? 0f : (value > 1f ? 1f : value);

        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

        public static float Repeat(float t, float length) => Clamp(t - Floor(t / length) * length, 0f, length);

        public static float DeltaAngle(float current, float target)
        {
            float delta = Repeat(target - current, 360f);
            return delta > 180f ? delta - 360f : delta;
        }
    }

    /// <summary>One generator for the whole game; seeded from the clock.</summary>
    public static class Random
    {
        /// <summary>
        /// Values come from System.Random rather than Unity's own generator, so no seed or run here
        /// reproduces a Unity sequence.
        /// </summary>
        static System.Random generator = new System.Random();

        internal static void ResetUnseeded()
        {
            generator = new System.Random();
        }

        /// <summary>min inclusive, max exclusive; returns min when max &lt;= min.</summary>
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return generator.Next(min, max);
        }

        /// <summary>Both ends inclusive.</summary>
        public static float Range(float min, float max)
        {
            // Unity includes max for floats. Here NextDouble stays below 1, so max appears only
            // when the float cast rounds up to it. For example, with min 0 and max 1, the result
            // is 1f only for draws within about 3e-8 of 1.
            float r = min + (float)(generator.NextDouble() * ((double)max - min));
            return r;
        }
    }
}
