// Stand-in for the Unity engine: Quaternion, Unity's rotation type.
using System.Globalization;

namespace UnityEngine
{
    [System.Serializable]
    public struct Quaternion
    {
        private const float EqualDot = 0.999999f;

        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        // Angles in degrees. Unity's order: Z first, then X, then Y (q = qY * qX * qZ).
        public static Quaternion Euler(float x, float y, float z)
        {
            double hx = x * (System.Math.PI / 360.0), hy = y * (System.Math.PI / 360.0), hz = z * (System.Math.PI / 360.0);
            double sx = System.Math.Sin(hx), cx = System.Math.Cos(hx);
            double sy = System.Math.Sin(hy), cy = System.Math.Cos(hy);
            double sz = System.Math.Sin(hz), cz = System.Math.Cos(hz);
            return new Quaternion(
                (float)(sx * cy * cz + cx * sy * sz),
                (float)(cx * sy * cz - sx * cy * sz),
                (float)(cx * cy * sz - sx * sy * cz),
                (float)(cx * cy * cz + sx * sy * sz));
        }

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        // Inverse of Euler: each angle in 0..360. At x = +-90 (gimbal lock) z is 0 and y takes the whole turn.
        public Vector3 eulerAngles
        {
            get
            {
                double qx = x, qy = y, qz = z, qw = w;
                double n = System.Math.Sqrt(qx * qx + qy * qy + qz * qz + qw * qw);
                if (n < 1e-20) return Vector3.zero;
                qx /= n; qy /= n; qz /= n; qw /= n;
                // Elements (row, column) of the rotation matrix R = Ry * Rx * Rz.
                double m02 = 2 * (qx * qz + qw * qy), m22 = 1 - 2 * (qx * qx + qy * qy), m12 = 2 * (qy * qz - qw * qx);
                double m10 = 2 * (qx * qy + qw * qz), m11 = 1 - 2 * (qx * qx + qz * qz);
                double cosX = System.Math.Sqrt(m02 * m02 + m22 * m22);
                double ex = System.Math.Atan2(-m12, cosX);
                double ez = cosX > 1e-6 ? System.Math.Atan2(m10, m11) : 0.0;
                // y from qY = q * inverse(qZ) * inverse(qX), so the three angles rebuild q even near the gimbal case.
                double sz = System.Math.Sin(ez / 2), cz = System.Math.Cos(ez / 2);
                double ax = qx * cz - qy * sz, ay = qy * cz + qx * sz, aw = qw * cz + qz * sz;
                double sx = System.Math.Sin(ex / 2), cx = System.Math.Cos(ex / 2);
                double by = ay * cx - (qz * cz - qw * sz) * sx, bw = aw * cx + ax * sx;
                double ey = 2 * System.Math.Atan2(by, bw);
                return new Vector3(WrapDegrees(ex), WrapDegrees(ey), WrapDegrees(ez));
            }
            set { this = Euler(value); }
        }

        private static float WrapDegrees(double radians)
        {
            double d = radians * (180.0 / System.Math.PI) % 360.0;
            if (d < 0) d += 360.0;
            float f = (float)d;
            return f >= 360f ? 0f : f;
        }

        public static Quaternion Inverse(Quaternion q)
        {
            float n = Dot(q, q);
            if (n == 0f) return new Quaternion(-q.x, -q.y, -q.z, q.w);
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

        // Local +Z maps to forward and +Y toward upwards. Zero forward gives identity; when upwards is
        // zero or parallel to forward, the shortest rotation from +Z to forward is used.
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            Vector3 f = forward.normalized;
            if (f.sqrMagnitude == 0f) return identity;
            Vector3 r = Vector3.Cross(upwards, f);
            float upSqr = upwards.sqrMagnitude;
            if (upSqr == 0f || r.sqrMagnitude <= 1e-12f * upSqr) return FromToRotation(Vector3.forward, f);
            r = r.normalized;
            Vector3 u = Vector3.Cross(f, r);
            return FromBasis(r, u, f);
        }

        // Rotation whose matrix has columns r, u, f (orthonormal, right-handed).
        private static Quaternion FromBasis(Vector3 r, Vector3 u, Vector3 f)
        {
            double m00 = r.x, m01 = u.x, m02 = f.x;
            double m10 = r.y, m11 = u.y, m12 = f.y;
            double m20 = r.z, m21 = u.z, m22 = f.z;
            double trace = m00 + m11 + m22, qx, qy, qz, qw, s;
            if (trace > 0)
            {
                s = System.Math.Sqrt(trace + 1.0) * 2.0;
                qw = s / 4; qx = (m21 - m12) / s; qy = (m02 - m20) / s; qz = (m10 - m01) / s;
            }
            else if (m00 > m11 && m00 > m22)
            {
                s = System.Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
                qw = (m21 - m12) / s; qx = s / 4; qy = (m01 + m10) / s; qz = (m02 + m20) / s;
            }
            else if (m11 > m22)
            {
                s = System.Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
                qw = (m02 - m20) / s; qx = (m01 + m10) / s; qy = s / 4; qz = (m12 + m21) / s;
            }
            else
            {
                s = System.Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
                qw = (m10 - m01) / s; qx = (m02 + m20) / s; qy = (m12 + m21) / s; qz = s / 4;
            }
            if (qw < 0) { qx = -qx; qy = -qy; qz = -qz; qw = -qw; }
            return new Quaternion((float)qx, (float)qy, (float)qz, (float)qw).normalized;
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => SlerpUnclamped(a, b, Mathf.Clamp01(t));

        public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            double dot = (double)a.x * b.x + (double)a.y * b.y + (double)a.z * b.z + (double)a.w * b.w;
            double bx = b.x, by = b.y, bz = b.z, bw = b.w;
            if (dot < 0) { dot = -dot; bx = -bx; by = -by; bz = -bz; bw = -bw; }
            double wa, wb;
            if (dot > 0.9995)
            {
                wa = 1 - t;
                wb = t;
            }
            else
            {
                double theta = System.Math.Acos(dot), sin = System.Math.Sin(theta);
                wa = System.Math.Sin((1 - t) * theta) / sin;
                wb = System.Math.Sin(t * theta) / sin;
            }
            return new Quaternion(
                (float)(wa * a.x + wb * bx), (float)(wa * a.y + wb * by),
                (float)(wa * a.z + wb * bz), (float)(wa * a.w + wb * bw)).normalized;
        }

        // Component-wise lerp along the shorter path, then normalized.
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            float sb = Dot(a, b) < 0f ? -t : t, sa = 1f - t;
            return new Quaternion(sa * a.x + sb * b.x, sa * a.y + sb * b.y, sa * a.z + sb * b.z, sa * a.w + sb * b.w).normalized;
        }

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            double len = System.Math.Sqrt((double)axis.x * axis.x + (double)axis.y * axis.y + (double)axis.z * axis.z);
            if (len < 1e-20) return identity;
            double half = angle * (System.Math.PI / 360.0);
            double s = System.Math.Sin(half) / len;
            return new Quaternion((float)(axis.x * s), (float)(axis.y * s), (float)(axis.z * s), (float)System.Math.Cos(half));
        }

        public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

        public static float Angle(Quaternion a, Quaternion b)
        {
            float dot = Mathf.Min(Mathf.Abs(Dot(a, b)), 1f);
            return dot > EqualDot ? 0f : (float)System.Math.Acos(dot) * 2f * Mathf.Rad2Deg;
        }

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            Vector3 from = fromDirection.normalized, to = toDirection.normalized;
            if (from.sqrMagnitude == 0f || to.sqrMagnitude == 0f) return identity;
            float d = Vector3.Dot(from, to);
            if (d <= -1f + 1e-6f)
            {
                // Half turn about any axis perpendicular to from.
                Vector3 axis = Vector3.Cross(from, Vector3.right);
                if (axis.sqrMagnitude < 1e-6f) axis = Vector3.Cross(from, Vector3.up);
                axis = axis.normalized;
                return new Quaternion(axis.x, axis.y, axis.z, 0f);
            }
            Vector3 c = Vector3.Cross(from, to);
            return new Quaternion(c.x, c.y, c.z, 1f + d).normalized;
        }

        public Quaternion normalized
        {
            get
            {
                float mag = Mathf.Sqrt(Dot(this, this));
                if (mag < Mathf.Epsilon) return identity;
                return new Quaternion(x / mag, y / mag, z / mag, w / mag);
            }
        }

        public void Normalize() { this = normalized; }

        public static Quaternion operator *(Quaternion l, Quaternion r) => new Quaternion(
            l.w * r.x + l.x * r.w + l.y * r.z - l.z * r.y,
            l.w * r.y + l.y * r.w + l.z * r.x - l.x * r.z,
            l.w * r.z + l.z * r.w + l.x * r.y - l.y * r.x,
            l.w * r.w - l.x * r.x - l.y * r.y - l.z * r.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
            float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2;
            float xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
            float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
            return new Vector3(
                (1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
                (xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
                (xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
        }

        public static bool operator ==(Quaternion lhs, Quaternion rhs) => Dot(lhs, rhs) > EqualDot;
        public static bool operator !=(Quaternion lhs, Quaternion rhs) => !(lhs == rhs);

        public override bool Equals(object other) =>
            other is Quaternion q && x.Equals(q.x) && y.Equals(q.y) && z.Equals(q.z) && w.Equals(q.w);

        public override int GetHashCode() =>
            x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);

        public override string ToString() =>
            "(" + x.ToString("F5", CultureInfo.InvariantCulture) + ", " + y.ToString("F5", CultureInfo.InvariantCulture) +
            ", " + z.ToString("F5", CultureInfo.InvariantCulture) + ", " + w.ToString("F5", CultureInfo.InvariantCulture) + ")";
    }
}
