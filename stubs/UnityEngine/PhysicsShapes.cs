// Stand-in for the geometry inside UnityEngine's physics engine (the engine is not here): world-space collider shapes
// (capsules, with spheres as zero-length capsules, and oriented boxes), their overlap/penetration and ray tests.
using System;

namespace UnityEngine
{
    internal struct PhysicsShape
    {
        public bool isBox;
        // capsule: segment a-b and radius
        public Vector3 a, b;
        public float radius;
        // box: centre, rotation, half extents
        public Vector3 center;
        public Quaternion rotation;
        public Vector3 half;

        public static PhysicsShape Capsule(Vector3 a, Vector3 b, float radius)
        {
            PhysicsShape s = new PhysicsShape();
            s.a = a; s.b = b; s.radius = Math.Max(0f, radius);
            s.center = (a + b) * 0.5f;
            s.rotation = Quaternion.identity;
            return s;
        }

        public static PhysicsShape Box(Vector3 center, Quaternion rotation, Vector3 half)
        {
            PhysicsShape s = new PhysicsShape();
            s.isBox = true;
            s.center = center; s.rotation = rotation;
            s.half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
            return s;
        }

        public PhysicsShape Moved(Vector3 delta)
        {
            PhysicsShape s = this;
            s.a += delta; s.b += delta; s.center += delta;
            return s;
        }

        public Bounds Bounds
        {
            get
            {
                Bounds bb = new Bounds();
                if (isBox)
                {
                    Vector3 ax = rotation * new Vector3(half.x, 0f, 0f);
                    Vector3 ay = rotation * new Vector3(0f, half.y, 0f);
                    Vector3 az = rotation * new Vector3(0f, 0f, half.z);
                    Vector3 e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                        Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                        Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                    bb.SetMinMax(center - e, center + e);
                }
                else
                {
                    Vector3 r = new Vector3(radius, radius, radius);
                    bb.SetMinMax(Vector3.Min(a, b) - r, Vector3.Max(a, b) + r);
                }
                return bb;
            }
        }

        // ---------- penetration ----------

        /// <summary>
        /// True when the shapes overlap; normal (unit) is the direction to move s1 out of s2 and depth how far.
        /// </summary>
        public static bool Penetration(PhysicsShape s1, PhysicsShape s2, out Vector3 normal, out float depth)
        {
            if (!s1.Bounds.Intersects(s2.Bounds)) { normal = Vector3.up; depth = 0f; return false; }
            if (!s1.isBox && !s2.isBox) return CapsuleCapsule(s1, s2, out normal, out depth);
            if (!s1.isBox && s2.isBox) return CapsuleBox(s1, s2, out normal, out depth);
            if (s1.isBox && !s2.isBox)
            {
                bool hit = CapsuleBox(s2, s1, out normal, out depth);
                normal = -normal;
                return hit;
            }
            return BoxBox(s1, s2, out normal, out depth);
        }

        static bool CapsuleCapsule(PhysicsShape c1, PhysicsShape c2, out Vector3 normal, out float depth)
        {
            Vector3 p1, p2;
            ClosestSegmentSegment(c1.a, c1.b, c2.a, c2.b, out p1, out p2);
            Vector3 d = p1 - p2;
            float dist = d.magnitude;
            depth = c1.radius + c2.radius - dist;
            if (depth <= 0f) { normal = Vector3.up; return false; }
            if (dist > 1e-6f) normal = d / dist;
            else
            {
                // Centres coincide: push apart across the axes, or up.
                Vector3 axis = Vector3.Cross(c1.b - c1.a, c2.b - c2.a);
                normal = axis.sqrMagnitude > 1e-10f ? axis.normalized : Vector3.up;
            }
            return true;
        }

        static bool CapsuleBox(PhysicsShape c, PhysicsShape box, out Vector3 normal, out float depth)
        {
            Quaternion inv = Quaternion.Inverse(box.rotation);
            Vector3 la = inv * (c.a - box.center), lb = inv * (c.b - box.center);
            Vector3 h = box.half;
            // Distance from the segment to the box is convex along the segment: golden-section search.
            const float g = 0.618034f;
            float lo = 0f, hi = 1f;
            float m1 = hi - g * (hi - lo), m2 = lo + g * (hi - lo);
            float f1 = SqrDistPointBox(Vector3.LerpUnclamped(la, lb, m1), h), f2 = SqrDistPointBox(Vector3.LerpUnclamped(la, lb, m2), h);
            if ((la - lb).sqrMagnitude < 1e-12f) lo = hi = 0f;
            for (int i = 0; i < 30 && hi - lo > 1e-4f; i++)
            {
                if (f1 <= f2)
                {
                    hi = m2; m2 = m1; f2 = f1;
                    m1 = hi - g * (hi - lo);
                    f1 = SqrDistPointBox(Vector3.LerpUnclamped(la, lb, m1), h);
                }
                else
                {
                    lo = m1; m1 = m2; f1 = f2;
                    m2 = lo + g * (hi - lo);
                    f2 = SqrDistPointBox(Vector3.LerpUnclamped(la, lb, m2), h);
                }
            }
            Vector3 p = Vector3.LerpUnclamped(la, lb, (lo + hi) * 0.5f);
            Vector3 q = ClampToBox(p, h);
            float dist = (p - q).magnitude;
            if (dist > 1e-5f)
            {
                depth = c.radius - dist;
                if (depth <= 0f) { normal = Vector3.up; return false; }
                normal = box.rotation * ((p - q) / dist);
                return true;
            }
            // The segment reaches inside the box: push it out through the nearest face.
            depth = float.MaxValue;
            Vector3 best = Vector3.up;
            for (int i = 0; i < 3; i++)
            {
                float minI = Math.Min(la[i], lb[i]), maxI = Math.Max(la[i], lb[i]);
                float outPos = h[i] + c.radius - minI;
                float outNeg = h[i] + c.radius + maxI;
                Vector3 axis = Vector3.zero;
                axis[i] = 1f;
                if (outPos < depth) { depth = outPos; best = axis; }
                if (outNeg < depth) { depth = outNeg; best = -axis; }
            }
            normal = box.rotation * best;
            return true;
        }

        static bool BoxBox(PhysicsShape b1, PhysicsShape b2, out Vector3 normal, out float depth)
        {
            Vector3[] ax1 = { b1.rotation * Vector3.right, b1.rotation * Vector3.up, b1.rotation * Vector3.forward };
            Vector3[] ax2 = { b2.rotation * Vector3.right, b2.rotation * Vector3.up, b2.rotation * Vector3.forward };
            Vector3 d = b1.center - b2.center;
            depth = float.MaxValue;
            normal = Vector3.up;
            for (int i = 0; i < 15; i++)
            {
                Vector3 axis;
                if (i < 3) axis = ax1[i];
                else if (i < 6) axis = ax2[i - 3];
                else axis = Vector3.Cross(ax1[(i - 6) / 3], ax2[(i - 6) % 3]);
                float len = axis.magnitude;
                if (len < 1e-5f) continue;
                axis /= len;
                float r1 = b1.half.x * Math.Abs(Vector3.Dot(ax1[0], axis)) + b1.half.y * Math.Abs(Vector3.Dot(ax1[1], axis)) + b1.half.z * Math.Abs(Vector3.Dot(ax1[2], axis));
                float r2 = b2.half.x * Math.Abs(Vector3.Dot(ax2[0], axis)) + b2.half.y * Math.Abs(Vector3.Dot(ax2[1], axis)) + b2.half.z * Math.Abs(Vector3.Dot(ax2[2], axis));
                float dist = Vector3.Dot(d, axis);
                float overlap = r1 + r2 - Math.Abs(dist);
                if (overlap <= 0f) return false;
                if (overlap < depth - 1e-5f)
                {
                    depth = overlap;
                    normal = dist >= 0f ? axis : -axis;
                }
            }
            return true;
        }

        static float SqrDistPointBox(Vector3 p, Vector3 h) { return (p - ClampToBox(p, h)).sqrMagnitude; }

        static Vector3 ClampToBox(Vector3 p, Vector3 h)
        {
            return new Vector3(Mathf.Clamp(p.x, -h.x, h.x), Mathf.Clamp(p.y, -h.y, h.y), Mathf.Clamp(p.z, -h.z, h.z));
        }

        static Vector3 ClosestPointSegment(Vector3 p, Vector3 a, Vector3 b)
        {
            Vector3 ab = b - a;
            float l = ab.sqrMagnitude;
            if (l < 1e-12f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l);
        }

        /// <summary>Closest points of segments p1-q1 and p2-q2.</summary>
        static void ClosestSegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2, out Vector3 c1, out Vector3 c2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r = p1 - p2;
            float a = d1.sqrMagnitude, e = d2.sqrMagnitude, f = Vector3.Dot(d2, r);
            float s, t;
            const float eps = 1e-12f;
            if (a <= eps && e <= eps) { c1 = p1; c2 = p2; return; }
            if (a <= eps) { s = 0f; t = Mathf.Clamp01(f / e); }
            else
            {
                float c = Vector3.Dot(d1, r);
                if (e <= eps) { t = 0f; s = Mathf.Clamp01(-c / a); }
                else
                {
                    float bb = Vector3.Dot(d1, d2);
                    float denom = a * e - bb * bb;
                    s = denom > eps ? Mathf.Clamp01((bb * f - c * e) / denom) : 0f;
                    t = (bb * s + f) / e;
                    if (t < 0f) { t = 0f; s = Mathf.Clamp01(-c / a); }
                    else if (t > 1f) { t = 1f; s = Mathf.Clamp01((bb - c) / a); }
                }
            }
            c1 = p1 + d1 * s;
            c2 = p2 + d2 * t;
        }

        // ---------- rays ----------

        /// <summary>
        /// First hit of the ray within maxDistance (ray direction normalized). A ray starting inside the shape does not
        /// hit it, like Unity.
        /// </summary>
        public bool Raycast(Ray ray, float maxDistance, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.up;
            bool hit = isBox ? RayBox(ray, out distance, out normal) : RayCapsule(ray, out distance, out normal);
            return hit && distance <= maxDistance;
        }

        bool RayBox(Ray ray, out float distance, out Vector3 normal)
        {
            Quaternion inv = Quaternion.Inverse(rotation);
            Vector3 o = inv * (ray.origin - center), d = inv * ray.direction;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axisMin = 1;
            float signMin = 1f;
            distance = 0f;
            normal = Vector3.up;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < -half[i] || o[i] > half[i]) return false;
                    continue;
                }
                float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
                float s = -1f; // entering through the -face
                if (t1 > t2) { float tmp = t1; t1 = t2; t2 = tmp; s = 1f; }
                if (t1 > tMin) { tMin = t1; axisMin = i; signMin = s; }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax) return false;
            }
            if (tMin < 0f) return false; // behind, or starting inside
            distance = tMin;
            Vector3 n = Vector3.zero;
            n[axisMin] = signMin;
            normal = rotation * n;
            return true;
        }

        bool RayCapsule(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.up;
            Vector3 o = ray.origin, d = ray.direction;
            if ((o - ClosestPointSegment(o, a, b)).sqrMagnitude <= radius * radius) return false;
            float best = float.MaxValue;
            Vector3 bestN = Vector3.up;
            float t;
            if (RaySphere(o, d, a, radius, out t) && t < best) { best = t; bestN = (o + d * t - a).normalized; }
            if (RaySphere(o, d, b, radius, out t) && t < best) { best = t; bestN = (o + d * t - b).normalized; }
            Vector3 axis = b - a;
            float len = axis.magnitude;
            if (len > 1e-6f)
            {
                axis /= len;
                // Infinite cylinder around the axis, then keep hits between the end caps.
                Vector3 oc = o - a;
                Vector3 dp = d - axis * Vector3.Dot(d, axis);
                Vector3 op = oc - axis * Vector3.Dot(oc, axis);
                float qa = dp.sqrMagnitude, qb = 2f * Vector3.Dot(dp, op), qc = op.sqrMagnitude - radius * radius;
                if (qa > 1e-12f)
                {
                    float disc = qb * qb - 4f * qa * qc;
                    if (disc >= 0f)
                    {
                        float tc = (-qb - (float)Math.Sqrt(disc)) / (2f * qa);
                        if (tc >= 0f && tc < best)
                        {
                            Vector3 p = o + d * tc;
                            float along = Vector3.Dot(p - a, axis);
                            if (along >= 0f && along <= len)
                            {
                                best = tc;
                                bestN = (p - (a + axis * along)).normalized;
                            }
                        }
                    }
                }
            }
            if (best == float.MaxValue) return false;
            distance = best;
            normal = bestN;
            return true;
        }

        static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            Vector3 m = o - c;
            float bq = Vector3.Dot(m, d), cq = m.sqrMagnitude - r * r;
            t = 0f;
            if (cq > 0f && bq > 0f) return false;
            float disc = bq * bq - cq;
            if (disc < 0f) return false;
            t = -bq - (float)Math.Sqrt(disc);
            return t >= 0f;
        }
    }
}
