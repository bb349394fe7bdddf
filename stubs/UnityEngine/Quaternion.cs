// A stand-in for the Unity engine, written from the game's calls: not Unity's code.
// Quaternion as Unity defines it: angles in degrees; Euler rotates about z, then x, then y
// (q = qy * qx * qz); eulerAngles gives each angle in [0, 360).
using System;
using System.Globalization;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion : IEquatable<Quaternion>
    {
        const double Deg2Rad = Math.PI / 180.0;
        const double Rad2Deg = 180.0 / Math.PI;

        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * Deg2Rad * 0.5, hy = y * Deg2Rad * 0.5, hz = z * Deg2Rad * 0.5;
            double cx = Math.Cos(hx), sx = Math.Sin(hx);
            double cy = Math.Cos(hy), sy = Math.Sin(hy);
            double cz = Math.Cos(hz), sz = Math.Sin(hz);
            // qy * qx * qz
            return new Quaternion(
                (float)(cy * sx * cz + sy * cx * sz),
                (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz),
                (float)(cy * cx * cz + sy * sx * sz));
        }

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        /// <summary>The shortest rotation taking the direction of <paramref name="fromDirection"/>
        /// to that of <paramref name="toDirection"/>; identity when either is zero.</summary>
        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            double fx = fromDirection.x, fy = fromDirection.y, fz = fromDirection.z;
            double tx = toDirection.x, ty = toDirection.y, tz = toDirection.z;
            double fl = Math.Sqrt(fx * fx + fy * fy + fz * fz), tl = Math.Sqrt(tx * tx + ty * ty + tz * tz);
            if (fl < 1e-15 || tl < 1e-15) return identity;
            fx /= fl; fy /= fl; fz /= fl;
            tx /= tl; ty /= tl; tz /= tl;
            double dot = fx * tx + fy * ty + fz * tz;
            if (dot < -1.0 + 1e-6)
            {
                // Opposite directions: half a turn about an axis orthogonal to from, taken as
                // close to z as possible so that a turn in the xy plane stays in it.
                double ax, ay, az;
                if (Math.Abs(fz) < 0.9) { ax = -fz * fx; ay = -fz * fy; az = 1.0 - fz * fz; }
                else { ax = 1.0 - fx * fx; ay = -fx * fy; az = -fx * fz; }
                double al = Math.Sqrt(ax * ax + ay * ay + az * az);
                return new Quaternion((float)(ax / al), (float)(ay / al), (float)(az / al), 0f);
            }
            double cxv = fy * tz - fz * ty, cyv = fz * tx - fx * tz, czv = fx * ty - fy * tx;
            double qw = 1.0 + dot;
            double ql = Math.Sqrt(cxv * cxv + cyv * cyv + czv * czv + qw * qw);
            return new Quaternion((float)(cxv / ql), (float)(cyv / ql), (float)(czv / ql), (float)(qw / ql));
        }

        /// <summary>The inverse rotation (conjugate of a unit quaternion); for the engine core.</summary>
        internal static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        /// <summary>Euler angles in degrees, each in [0, 360), such that Euler(eulerAngles) is
        /// this rotation. Setting it replaces the rotation with Euler(value).</summary>
        public Vector3 eulerAngles
        {
            get
            {
                double qx = x, qy = y, qz = z, qw = w;
                double n = qx * qx + qy * qy + qz * qz + qw * qw;
                if (n < 1e-20) return new Vector3(0f, 0f, 0f);
                double s = 2.0 / n;
                // Rotation matrix entries used by the Z-X-Y decomposition (R = Ry Rx Rz).
                double m12 = s * (qy * qz - qw * qx);
                double m02 = s * (qx * qz + qw * qy);
                double m22 = 1.0 - s * (qx * qx + qy * qy);
                double m10 = s * (qx * qy + qw * qz);
                double m11 = 1.0 - s * (qx * qx + qz * qz);
                double m00 = 1.0 - s * (qy * qy + qz * qz);
                double m20 = s * (qx * qz - qw * qy);
                double ex, ey, ez;
                double sinx = -m12;
                if (sinx >= 0.999999)
                {
                    ex = Math.PI / 2; ez = 0; ey = Math.Atan2(-m20, m00);
                }
                else if (sinx <= -0.999999)
                {
                    ex = -Math.PI / 2; ez = 0; ey = Math.Atan2(-m20, m00);
                }
                else
                {
                    ex = Math.Asin(sinx);
                    ey = Math.Atan2(m02, m22);
                    ez = Math.Atan2(m10, m11);
                }
                return new Vector3(Wrap(ex * Rad2Deg), Wrap(ey * Rad2Deg), Wrap(ez * Rad2Deg));
            }
            set { this = Euler(value); }
        }

        static float Wrap(double degrees)
        {
            double r = degrees % 360.0;
            if (r < 0) r += 360.0;
            r += 0.0; // -0 becomes 0
            float f = (float)r;
            return f >= 360f ? 0f : f;
        }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs) => new Quaternion(
            lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
            lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
            lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
            lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);

        /// <summary>Rotates the point by this rotation.</summary>
        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            float x2 = rotation.x * 2f, y2 = rotation.y * 2f, z2 = rotation.z * 2f;
            float xx = rotation.x * x2, yy = rotation.y * y2, zz = rotation.z * z2;
            float xy = rotation.x * y2, xz = rotation.x * z2, yz = rotation.y * z2;
            float wx = rotation.w * x2, wy = rotation.w * y2, wz = rotation.w * z2;
            return new Vector3(
                (1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
                (xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z,
                (xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z);
        }

        public bool Equals(Quaternion other) => x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
        public override bool Equals(object other) => other is Quaternion q && Equals(q);
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
    }
}
