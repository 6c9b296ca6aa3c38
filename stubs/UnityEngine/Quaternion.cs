// Stand-in for UnityEngine.Quaternion (Unity engine stand-in): real rotation math, no engine behind it.
using System;

namespace UnityEngine
{
    public struct Quaternion : IEquatable<Quaternion>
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

        /// <summary>Euler angles in degrees, applied z, x, y as in Unity.</summary>
        public static Quaternion Euler(float ex, float ey, float ez)
        {
            var rx = ex * Mathf.Deg2Rad * 0.5f;
            var ry = ey * Mathf.Deg2Rad * 0.5f;
            var rz = ez * Mathf.Deg2Rad * 0.5f;
            var qx = new Quaternion((float) Math.Sin(rx), 0f, 0f, (float) Math.Cos(rx));
            var qy = new Quaternion(0f, (float) Math.Sin(ry), 0f, (float) Math.Cos(ry));
            var qz = new Quaternion(0f, 0f, (float) Math.Sin(rz), (float) Math.Cos(rz));
            return qy * qx * qz;
        }

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            var n = axis.normalized;
            var half = angle * Mathf.Deg2Rad * 0.5f;
            var s = (float) Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float) Math.Cos(half));
        }

        /// <summary>The rotation that turns the first direction onto the second.</summary>
        public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
        {
            var axis = Vector3.Cross(fromDirection, toDirection);
            var angle = Vector3.Angle(fromDirection, toDirection);
            if (axis.sqrMagnitude < 1e-10f)
            {
                if (angle < 90f)
                {
                    return identity;
                }

                axis = Vector3.Cross(fromDirection, Math.Abs(fromDirection.x) < 0.9f ? Vector3.right : Vector3.up);
            }

            return AngleAxis(angle, axis);
        }

        public static Quaternion LookRotation(Vector3 forward) => LookRotation(forward, Vector3.up);

        public static Quaternion LookRotation(Vector3 forward, Vector3 up)
        {
            // A zero forward gives identity here with no message, while Unity returns identity too
            // but logs that the look rotation viewing vector is zero.
            if (forward.sqrMagnitude < 1e-10f)
            {
                return identity;
            }

            var f = forward.normalized;
            var r = Vector3.Cross(up, f).normalized;
            if (r.sqrMagnitude < 1e-10f)
            {
                r = Vector3.right;
            }

            var u = Vector3.Cross(f, r);
            float m00 = r.x, m01 = u.x, m02 = f.x;
            float m10 = r.y, m11 = u.y, m12 = f.y;
            float m20 = r.z, m21 = u.z, m22 = f.z;
            var trace = m00 + m11 + m22;
            if (trace > 0f)
            {
                var s = (float) Math.Sqrt(trace + 1f) * 2f;
                return new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
            }

            if (m00 > m11 && m00 > m22)
            {
                var s = (float) Math.Sqrt(1f + m00 - m11 - m22) * 2f;
                return new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
            }

            if (m11 > m22)
            {
                var s = (float) Math.Sqrt(1f + m11 - m00 - m22) * 2f;
                return new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
            }

            var t = (float) Math.Sqrt(1f + m22 - m00 - m11) * 2f;
            return new Quaternion((m02 + m20) / t, (m12 + m21) / t, 0.25f * t, (m10 - m01) / t);
        }

        public static float Dot(Quaternion a, Quaternion b) => a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;

        public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

        /// <summary>
        /// Lerp runs the spherical Slerp in this stub, but Unity's Lerp blends the components
        /// linearly and normalizes the result. Both agree at t of 0 and 1, but between rotations
        /// that are far apart they pass through different rotations.
        /// </summary>
        public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => Slerp(a, b, t);

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            var dot = Dot(a, b);
            if (dot < 0f)
            {
                b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                dot = -dot;
            }

            float wa, wb;
            if (dot > 0.9995f)
            {
                wa = 1f - t;
                wb = t;
            }
            else
            {
                var theta = (float) Math.Acos(dot);
                var sin = (float) Math.Sin(theta);
                wa = (float) Math.Sin((1f - t) * theta) / sin;
                wb = (float) Math.Sin(t * theta) / sin;
            }

            return Normalize(new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb));
        }

        public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
        {
            var angle = Angle(from, to);
            return angle == 0f ? to : Slerp(from, to, Math.Min(1f, maxDegreesDelta / angle));
        }

        public static float Angle(Quaternion a, Quaternion b)
        {
            var dot = Math.Min(Math.Abs(Dot(a, b)), 1f);
            return dot > 0.999999f ? 0f : (float) Math.Acos(dot) * 2f * Mathf.Rad2Deg;
        }

        private static Quaternion Normalize(Quaternion q)
        {
            var m = (float) Math.Sqrt(Dot(q, q));
            return m < 1e-6f ? identity : new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m);
        }

        public Vector3 eulerAngles
        {
            get
            {
                var sinX = 2f * (w * x - y * z);
                var ex = Math.Abs(sinX) >= 1f ? Math.Sign(sinX) * 90f : (float) Math.Asin(sinX) * Mathf.Rad2Deg;
                var ey = (float) Math.Atan2(2f * (w * y + x * z), 1f - 2f * (x * x + y * y)) * Mathf.Rad2Deg;
                var ez = (float) Math.Atan2(2f * (w * z + x * y), 1f - 2f * (x * x + z * z)) * Mathf.Rad2Deg;
                return new Vector3(Mathf.Repeat(ex, 360f), Mathf.Repeat(ey, 360f), Mathf.Repeat(ez, 360f));
            }
            set => this = Euler(value);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var u = new Vector3(q.x, q.y, q.z);
            var t = 2f * Vector3.Cross(u, v);
            return v + q.w * t + Vector3.Cross(u, t);
        }

        public static bool operator ==(Quaternion a, Quaternion b) => Dot(a, b) > 0.999999f;
        public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);

        public bool Equals(Quaternion other) => x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
        public override bool Equals(object obj) => obj is Quaternion other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(x, y, z, w);
        public override string ToString() => $"({x:F1}, {y:F1}, {z:F1}, {w:F1})";
    }
}
