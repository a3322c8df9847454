// Stand-in for the Unity engine (not the engine): Quaternion, the rotation value type.
namespace UnityEngine
{
    [System.Serializable]
    public struct Quaternion : System.IEquatable<Quaternion>
    {
        public const float kEpsilon = 0.000001f;
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public Quaternion normalized => Normalize(this);

        // Unity's order: Euler(x, y, z) rotates around Z, then X, then Y (q = qy * qx * qz); angles come back in [0, 360).
        public Vector3 eulerAngles
        {
            get
            {
                Quaternion q = Normalize(this);
                double qx = q.x, qy = q.y, qz = q.z, qw = q.w;
                double m12 = 2.0 * (qy * qz - qw * qx);
                double ex, ey, ez;
                if (System.Math.Abs(m12) < 0.999999)
                {
                    ex = System.Math.Asin(-m12);
                    ey = System.Math.Atan2(2.0 * (qx * qz + qw * qy), 1.0 - 2.0 * (qx * qx + qy * qy));
                    ez = System.Math.Atan2(2.0 * (qx * qy + qw * qz), 1.0 - 2.0 * (qx * qx + qz * qz));
                }
                else
                {
                    // Gimbal lock (x at +-90): only y + z (or y - z) is defined, so z is taken as 0.
                    ex = m12 < 0 ? System.Math.PI / 2 : -System.Math.PI / 2;
                    ey = System.Math.Atan2(-2.0 * (qx * qz - qw * qy), 1.0 - 2.0 * (qy * qy + qz * qz));
                    ez = 0.0;
                }
                return new Vector3(MakePositiveDegrees(ex), MakePositiveDegrees(ey), MakePositiveDegrees(ez));
            }
            set { this = Euler(value); }
        }

        private static float MakePositiveDegrees(double radians)
        {
            const double negativeFlip = -0.0001, positiveFlip = System.Math.PI * 2.0 - 0.0001;
            if (radians < negativeFlip) radians += System.Math.PI * 2.0;
            else if (radians > positiveFlip) radians -= System.Math.PI * 2.0;
            return (float)(radians * (180.0 / System.Math.PI));
        }

        public static Quaternion Euler(float x, float y, float z)
        {
            const double half = System.Math.PI / 360.0;
            double sx = System.Math.Sin(x * half), cx = System.Math.Cos(x * half);
            double sy = System.Math.Sin(y * half), cy = System.Math.Cos(y * half);
            double sz = System.Math.Sin(z * half), cz = System.Math.Cos(z * half);
            return new Quaternion(
                (float)(cy * sx * cz + sy * cx * sz),
                (float)(sy * cx * cz - cy * sx * sz),
                (float)(cy * cx * sz - sy * sx * cz),
                (float)(cy * cx * cz + sy * sx * sz));
        }

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            float mag = axis.magnitude;
            if (mag < Vector3.kEpsilon) return identity;
            double half = angle * (System.Math.PI / 360.0);
            float s = (float)System.Math.Sin(half) / mag;
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)System.Math.Cos(half));
        }

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            float fmag = forward.magnitude;
            // A zero forward vector silently gives identity here, while Unity returns identity and
            // also logs that the look rotation viewing vector is zero.
            if (fmag < Vector3.kEpsilon) return identity;
            Vector3 zAxis = forward / fmag;
            Vector3 xAxis = Vector3.Cross(upwards, zAxis);
            float xmag = xAxis.magnitude;
            if (xmag < Vector3.kEpsilon) return FromToRotation(Vector3.forward, zAxis);
            xAxis /= xmag;
            return FromBasis(xAxis, Vector3.Cross(zAxis, xAxis), zAxis);
        }

        // Quaternion of the rotation whose matrix has the given orthonormal columns.
        private static Quaternion FromBasis(Vector3 c0, Vector3 c1, Vector3 c2)
        {
            double m00 = c0.x, m10 = c0.y, m20 = c0.z;
            double m01 = c1.x, m11 = c1.y, m21 = c1.z;
            double m02 = c2.x, m12 = c2.y, m22 = c2.z;
            double trace = m00 + m11 + m22;
            double qx, qy, qz, qw;
            if (trace > 0.0)
            {
                double s = System.Math.Sqrt(trace + 1.0) * 2.0;
                qw = 0.25 * s; qx = (m21 - m12) / s; qy = (m02 - m20) / s; qz = (m10 - m01) / s;
            }
            else if (m00 > m11 && m00 > m22)
            {
                double s = System.Math.Sqrt(1.0 + m00 - m11 - m22) * 2.0;
                qw = (m21 - m12) / s; qx = 0.25 * s; qy = (m01 + m10) / s; qz = (m02 + m20) / s;
            }
            else if (m11 > m22)
            {
                double s = System.Math.Sqrt(1.0 + m11 - m00 - m22) * 2.0;
                qw = (m02 - m20) / s; qx = (m01 + m10) / s; qy = 0.25 * s; qz = (m12 + m21) / s;
            }
            else
            {
                double s = System.Math.Sqrt(1.0 + m22 - m00 - m11) * 2.0;
                qw = (m10 - m01) / s; qx = (m02 + m20) / s; qy = (m12 + m21) / s; qz = 0.25 * s;
            }
            return Normalize(new Quaternion((float)qx, (float)qy, (float)qz, (float)qw));
        }

        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            float fmag = fromDirection.magnitude, tmag = toDirection.magnitude;
            if (fmag < Vector3.kEpsilon || tmag < Vector3.kEpsilon) return identity;
            Vector3 from = fromDirection / fmag, to = toDirection / tmag;
            float dot = Vector3.Dot(from, to);
            if (dot >= 1f - kEpsilon) return identity;
            if (dot <= -1f + kEpsilon)
            {
                // Opposite directions: half a turn around any axis perpendicular to from.
                Vector3 axis = Vector3.Cross(from, Vector3.right);
                if (axis.sqrMagnitude < 0.000001f) axis = Vector3.Cross(from, Vector3.up);
                return AngleAxis(180f, axis);
            }
            Vector3 c = Vector3.Cross(from, to);
            return Normalize(new Quaternion(c.x, c.y, c.z, 1f + dot));
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            float sq = Dot(rotation, rotation);
            if (sq < Mathf.Epsilon) return identity;
            float inv = 1f / sq;
            return new Quaternion(-rotation.x * inv, -rotation.y * inv, -rotation.z * inv, rotation.w * inv);
        }

        public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

        public static Quaternion Normalize(Quaternion q)
        {
            float mag = Mathf.Sqrt(Dot(q, q));
            if (mag < Mathf.Epsilon) return identity;
            return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
        }

        public static Quaternion LerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            if (Dot(a, b) < 0f) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
            return Normalize(new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t));
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => SlerpUnclamped(a, b, Mathf.Clamp01(t));

        public static Quaternion SlerpUnclamped(Quaternion a, Quaternion b, float t)
        {
            a = Normalize(a); b = Normalize(b);
            double dot = Dot(a, b);
            if (dot < 0.0) { b = new Quaternion(-b.x, -b.y, -b.z, -b.w); dot = -dot; }
            if (dot > 0.9995) return LerpUnclamped(a, b, t);
            double theta = System.Math.Acos(dot), sinTheta = System.Math.Sin(theta);
            float wa = (float)(System.Math.Sin((1.0 - t) * theta) / sinTheta);
            float wb = (float)(System.Math.Sin(t * theta) / sinTheta);
            return Normalize(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
        }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs) => new Quaternion(
            lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
            lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
            lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
            lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            float x = rotation.x * 2f, y = rotation.y * 2f, z = rotation.z * 2f;
            float xx = rotation.x * x, yy = rotation.y * y, zz = rotation.z * z;
            float xy = rotation.x * y, xz = rotation.x * z, yz = rotation.y * z;
            float wx = rotation.w * x, wy = rotation.w * y, wz = rotation.w * z;
            return new Vector3(
                (1f - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z,
                (xy + wz) * point.x + (1f - (xx + zz)) * point.y + (yz - wx) * point.z,
                (xz - wy) * point.x + (yz + wx) * point.y + (1f - (xx + yy)) * point.z);
        }

        // As in the engine, == holds for rotations whose dot product is within 1e-6 of 1.
        public static bool operator ==(Quaternion lhs, Quaternion rhs) => Dot(lhs, rhs) > 1f - 0.000001f;
        public static bool operator !=(Quaternion lhs, Quaternion rhs) => !(lhs == rhs);

        public bool Equals(Quaternion other) => x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
        public override bool Equals(object other) => other is Quaternion q && Equals(q);
        public override int GetHashCode() => x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
        public override string ToString()
            => string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
    }
}
