// Stand-in for UnityEngine's Collider, BoxCollider, SphereCollider and CapsuleCollider (the engine is not here): each
// gives its world shape from its transform (position, rotation, lossyScale) for Physics' rays, triggers and collisions.
using System;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        protected Collider() { Physics.s_ColliderVersion++; }

        /// <summary>The Rigidbody on this object or the nearest one above it.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        /// <summary>World-space axis-aligned box around the collider.</summary>
        public Bounds bounds { get { return WorldShape().Bounds; } }

        internal abstract PhysicsShape WorldShape();

        /// <summary>Casts the ray against this collider only.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            float d;
            Vector3 n;
            hitInfo = new RaycastHit();
            if (!WorldShape().Raycast(ray, maxDistance, out d, out n)) return false;
            hitInfo = new RaycastHit(this, ray.GetPoint(d), n, d);
            return true;
        }

        /// <summary>Enabled and on an object active in the scene.</summary>
        internal bool IsLive { get { return this != null && enabled && gameObject.activeInHierarchy; } }

        internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        internal override PhysicsShape WorldShape()
        {
            Transform t = transform;
            return PhysicsShape.Box(t.TransformPoint(center), t.rotation, Vector3.Scale(size * 0.5f, Abs(t.lossyScale)));
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override PhysicsShape WorldShape()
        {
            Transform t = transform;
            Vector3 s = Abs(t.lossyScale);
            Vector3 c = t.TransformPoint(center);
            return PhysicsShape.Capsule(c, c, radius * Math.Max(s.x, Math.Max(s.y, s.z)));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>Axis of the capsule in local space: 0 = X, 1 = Y, 2 = Z.</summary>
        public int direction = 1;

        internal override PhysicsShape WorldShape()
        {
            Transform t = transform;
            Vector3 s = Abs(t.lossyScale);
            int dir = Mathf.Clamp(direction, 0, 2);
            Vector3 axis = Vector3.zero;
            axis[dir] = 1f;
            float r = radius * Math.Max(s[(dir + 1) % 3], s[(dir + 2) % 3]);
            float halfSegment = Math.Max(0f, height * s[dir] * 0.5f - r);
            Vector3 c = t.TransformPoint(center);
            Vector3 worldAxis = t.rotation * axis;
            return PhysicsShape.Capsule(c - worldAxis * halfSegment, c + worldAxis * halfSegment, r);
        }
    }
}
