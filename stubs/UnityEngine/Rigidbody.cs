// Stand-in for UnityEngine's Rigidbody (the engine is not here): a point mass moved by Physics.Step (gravity when
// useGravity, its velocity, the forces added since the last step); kinematic bodies are left where their transform is.
// No rotation is simulated.
using System;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public float mass = 1f;
        public bool useGravity = true;
        public bool isKinematic;
        public Vector3 velocity;

        // Force-mode forces wait for the next step, where they act for its time.
        Vector3 pendingAcceleration;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: pendingAcceleration += force / m; break;
                case ForceMode.Acceleration: pendingAcceleration += force; break;
                case ForceMode.Impulse: velocity += force / m; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }

        /// <summary>Only the linear part: the body does not spin here.</summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
        }

        /// <summary>
        /// Pushes away from position with a force falling off linearly to 0 at radius (nothing beyond); upwardsModifier
        /// moves the explosion that far below its position, lifting the push.
        /// </summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius,
            float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 center = explosionPosition - Vector3.up * upwardsModifier;
            Vector3 d = transform.position - center;
            float dist = d.magnitude;
            if (explosionRadius > 0f && (transform.position - explosionPosition).magnitude > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - Mathf.Clamp01(dist / explosionRadius) : 1f;
            Vector3 dir = dist > 1e-6f ? d / dist : Vector3.up;
            AddForce(dir * (explosionForce * scale), mode);
        }

        internal void Integrate(float dt)
        {
            if (isKinematic) { pendingAcceleration = Vector3.zero; return; }
            Vector3 acc = pendingAcceleration;
            if (useGravity) acc += Physics.gravity;
            velocity += acc * dt;
            pendingAcceleration = Vector3.zero;
        }
    }
}
