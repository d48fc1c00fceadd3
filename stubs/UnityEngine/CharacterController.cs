// Stand-in for UnityEngine's CharacterController (the engine is not here): an upright capsule moved by Move/SimpleMove
// that is stopped by, and slides along, the solid (non-trigger) colliders of the scene, tells its scripts about each one
// it touches (OnControllerColliderHit), and is grounded when it rests on one. SimpleMove adds gravity while something
// solid is below it; with nothing below it keeps its height.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class CharacterController : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        public float height = 2f;

        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }

        float fallSpeed;

        internal override PhysicsShape WorldShape() { return ShapeAt(transform); }

        PhysicsShape ShapeAt(Transform t)
        {
            Vector3 s = Abs(t.lossyScale);
            float r = radius * Math.Max(s.x, s.z);
            float halfSegment = Math.Max(0f, height * s.y * 0.5f - r);
            Vector3 c = t.TransformPoint(center);
            return PhysicsShape.Capsule(c - Vector3.up * halfSegment, c + Vector3.up * halfSegment, r);
        }

        /// <summary>Moves by motion (world units), stopping at solid colliders; answers where it touched them.</summary>
        public CollisionFlags Move(Vector3 motion)
        {
            if (!IsLive) return CollisionFlags.None;
            Transform t = transform;
            Vector3 startPos = t.position;
            PhysicsShape shape = ShapeAt(t);

            // The solid colliders near the path, other than this controller's own object and its parents/children
            // (found with this frame's bounds and a margin, for speed; then their current shapes).
            Bounds sweep = shape.Bounds;
            sweep.Encapsulate(shape.Moved(motion).Bounds);
            sweep.Expand(Physics.BroadMargin);
            List<Collider> others = new List<Collider>();
            List<PhysicsShape> otherShapes = new List<PhysicsShape>();
            foreach (Collider c in Physics.LiveColliders())
            {
                if (ReferenceEquals(c, this) || c.isTrigger || !Physics.CachedBounds(c).Intersects(sweep)) continue;
                if (SameBranch(c.transform, t) || Physics.LayersIgnored(this, c)) continue;
                others.Add(c);
                otherShapes.Add(c.WorldShape());
            }

            // Small steps (half the radius at most) so thin colliders are not passed through.
            float length = motion.magnitude;
            int steps = Mathf.Clamp(Mathf.CeilToInt(length / Math.Max(shape.radius * 0.5f, 0.01f)), 1, 64);
            Vector3 stepMotion = motion / steps;
            Vector3 offset = Vector3.zero;
            CollisionFlags flags = CollisionFlags.None;
            List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
            Vector3 moveDirection = length > 0f ? motion / length : Vector3.zero;
            for (int s = 0; s < steps; s++)
            {
                offset += stepMotion;
                for (int iteration = 0; iteration < 4; iteration++)
                {
                    bool pushed = false;
                    for (int i = 0; i < others.Count; i++)
                    {
                        PhysicsShape moved = shape.Moved(offset);
                        Vector3 normal;
                        float depth;
                        if (!PhysicsShape.Penetration(moved, otherShapes[i], out normal, out depth)) continue;
                        offset += normal * (depth + 1e-4f);
                        pushed = true;
                        if (normal.y > 0.5f) flags |= CollisionFlags.Below;
                        else if (normal.y < -0.5f) flags |= CollisionFlags.Above;
                        else flags |= CollisionFlags.Sides;
                        if (!hits.Exists(h => ReferenceEquals(h.collider, others[i])))
                        {
                            Vector3 point = SurfacePoint(moved, -normal);
                            hits.Add(new ControllerColliderHit(this, others[i], point, normal, moveDirection, length));
                        }
                    }
                    if (!pushed) break;
                }
            }

            t.position = startPos + offset;
            Physics.ForgetBounds(this);
            float dt = Time.deltaTime;
            velocity = dt > 0f ? offset / dt : Vector3.zero;
            isGrounded = (flags & CollisionFlags.Below) != 0;
            foreach (ControllerColliderHit hit in hits)
            {
                if (this == null || !gameObject.activeInHierarchy) break;
                gameObject.SendMessage("OnControllerColliderHit", hit, SendMessageOptions.DontRequireReceiver);
            }
            return flags;
        }

        /// <summary>
        /// Moves at speed (units per second; its y is ignored) for this frame, falling under gravity while something solid
        /// is below; answers isGrounded.
        /// </summary>
        public bool SimpleMove(Vector3 speed)
        {
            float dt = Time.deltaTime;
            if (isGrounded) fallSpeed = Physics.gravity.y * dt;
            else if (SolidBelow()) fallSpeed += Physics.gravity.y * dt;
            else fallSpeed = 0f;
            Move(new Vector3(speed.x * dt, fallSpeed * dt, speed.z * dt));
            if (isGrounded) fallSpeed = 0f;
            return isGrounded;
        }

        bool SolidBelow()
        {
            PhysicsShape shape = WorldShape();
            Vector3 top = shape.b + Vector3.up * shape.radius;
            Ray down = new Ray(top, Vector3.down);
            Transform t = transform;
            foreach (Collider c in Physics.LiveColliders())
            {
                if (ReferenceEquals(c, this) || c.isTrigger) continue;
                Bounds b = Physics.CachedBounds(c);
                b.Expand(Physics.BroadMargin);
                if (top.x < b.min.x || top.x > b.max.x || top.z < b.min.z || top.z > b.max.z || b.min.y > top.y) continue;
                if (SameBranch(c.transform, t) || Physics.LayersIgnored(this, c)) continue;
                RaycastHit hit;
                if (c.Raycast(down, out hit, Mathf.Infinity)) return true;
                // Already standing in it.
                Vector3 n;
                float d;
                if (PhysicsShape.Penetration(shape, c.WorldShape(), out n, out d)) return true;
            }
            return false;
        }

        static Vector3 SurfacePoint(PhysicsShape capsule, Vector3 direction)
        {
            float along = Vector3.Dot(capsule.b - capsule.a, direction);
            Vector3 end = along > 1e-4f ? capsule.b : (along < -1e-4f ? capsule.a : (capsule.a + capsule.b) * 0.5f);
            return end + direction * capsule.radius;
        }

        /// <summary>True when one transform is the other or above it.</summary>
        static bool SameBranch(Transform a, Transform b)
        {
            for (Transform p = a; p != null; p = p.parent) if (ReferenceEquals(p, b)) return true;
            for (Transform p = b; p != null; p = p.parent) if (ReferenceEquals(p, a)) return true;
            return false;
        }
    }
}
