// Stand-in for UnityEngine's Physics and its small types (RaycastHit, Collision, ControllerColliderHit, ForceMode,
// CollisionFlags) (the engine is not here): rays against the colliders of active scene objects, layer collision
// switches, and Step(), run once a frame by Engine.Step, which moves rigidbodies and sends the trigger and collision
// messages where colliders begin, keep and stop overlapping.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    [Flags]
    public enum CollisionFlags
    {
        None = 0,
        Sides = 1,
        Above = 2,
        Below = 4
    }

    public struct RaycastHit
    {
        Collider m_Collider;
        Vector3 m_Point;
        Vector3 m_Normal;
        float m_Distance;

        internal RaycastHit(Collider collider, Vector3 point, Vector3 normal, float distance)
        {
            m_Collider = collider; m_Point = point; m_Normal = normal; m_Distance = distance;
        }

        public Collider collider { get { return m_Collider; } }
        public Vector3 point { get { return m_Point; } set { m_Point = value; } }
        public Vector3 normal { get { return m_Normal; } set { m_Normal = value; } }
        public float distance { get { return m_Distance; } set { m_Distance = value; } }
        /// <summary>
        /// Always the collider's transform here, while Unity gives the attached rigidbody's
        /// transform when the hit collider has one.
        /// </summary>
        public Transform transform { get { return m_Collider != null ? m_Collider.transform : null; } }
        public Rigidbody rigidbody { get { return m_Collider != null ? m_Collider.attachedRigidbody : null; } }
    }

    /// <summary>What OnCollisionEnter/Exit receive: the other side of the contact.</summary>
    public class Collision
    {
        internal Collision(Collider other, Vector3 relativeVelocity)
        {
            collider = other;
            this.relativeVelocity = relativeVelocity;
        }

        public Collider collider { get; private set; }
        public Vector3 relativeVelocity { get; private set; }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        /// <summary>
        /// Both come from the collider here, while Unity's Collision gives the other side's
        /// Rigidbody GameObject and Transform when it has a rigidbody.
        /// </summary>
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    /// <summary>What OnControllerColliderHit receives when CharacterController.Move touches a collider.</summary>
    public class ControllerColliderHit
    {
        internal ControllerColliderHit(CharacterController controller, Collider collider, Vector3 point, Vector3 normal,
            Vector3 moveDirection, float moveLength)
        {
            this.controller = controller; this.collider = collider; this.point = point; this.normal = normal;
            this.moveDirection = moveDirection; this.moveLength = moveLength;
        }

        public CharacterController controller { get; private set; }
        public Collider collider { get; private set; }
        public Vector3 point { get; private set; }
        public Vector3 normal { get; private set; }
        public Vector3 moveDirection { get; private set; }
        public float moveLength { get; private set; }
        public Rigidbody rigidbody { get { return collider != null ? collider.attachedRigidbody : null; } }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        // ignoredLayers[a] has bit b set when layers a and b do not collide.
        static readonly int[] ignoredLayers = new int[32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            // Layers outside 0 to 31 are silently ignored here, while Unity throws an
            // ArgumentException for them.
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) return;
            if (ignore)
            {
                ignoredLayers[layer1] |= 1 << layer2;
                ignoredLayers[layer2] |= 1 << layer1;
            }
            else
            {
                ignoredLayers[layer1] &= ~(1 << layer2);
                ignoredLayers[layer2] &= ~(1 << layer1);
            }
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) return false;
            return (ignoredLayers[layer1] & (1 << layer2)) != 0;
        }

        internal static bool LayersIgnored(Collider a, Collider b)
        {
            return GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer);
        }

        // ---------- queries ----------

        // The colliders of the scene objects, found again when the scene's object list changes or a collider is made.
        static GameObject[] s_ScanScene;
        static int s_ScanVersion = -1;
        static readonly List<Collider> s_SceneColliders = new List<Collider>();
        internal static int s_ColliderVersion;

        /// <summary>Enabled colliders on objects active in the scene, in scene order.</summary>
        internal static List<Collider> LiveColliders()
        {
            GameObject[] scene = Engine.AllGameObjects;
            if (!ReferenceEquals(scene, s_ScanScene) || s_ScanVersion != s_ColliderVersion)
            {
                s_ScanScene = scene;
                s_ScanVersion = s_ColliderVersion;
                s_SceneColliders.Clear();
                foreach (GameObject go in scene)
                    if ((object)go != null) s_SceneColliders.AddRange(go.GetComponents<Collider>());
            }
            List<Collider> list = new List<Collider>();
            foreach (Collider c in s_SceneColliders)
                if (c != null && c.enabled && c.gameObject != null && c.gameObject.activeInHierarchy) list.Add(c);
            return list;
        }

        // World bounds of colliders as of their first use in this frame (until objects are made or destroyed): a coarse
        // filter for rays and CharacterController.Move, used with a margin; the exact shapes are taken after it.
        static readonly Dictionary<Collider, Bounds> s_BoundsCache = new Dictionary<Collider, Bounds>(ReferenceEqualityComparer.Instance);
        static int s_BoundsFrame = -1;
        static GameObject[] s_BoundsScene;
        internal const float BroadMargin = 2f;

        internal static Bounds CachedBounds(Collider c)
        {
            GameObject[] scene = Engine.AllGameObjects;
            if (s_BoundsFrame != Time.frameCount || !ReferenceEquals(scene, s_BoundsScene))
            {
                s_BoundsCache.Clear();
                s_BoundsFrame = Time.frameCount;
                s_BoundsScene = scene;
            }
            Bounds b;
            if (!s_BoundsCache.TryGetValue(c, out b)) { b = c.WorldShape().Bounds; s_BoundsCache[c] = b; }
            return b;
        }

        internal static void ForgetBounds(Collider c) { s_BoundsCache.Remove(c); }

        static bool InMask(Collider c, int layerMask)
        {
            int layer = c.gameObject.layer;
            return layer >= 0 && layer < 32 && (layerMask & (1 << layer)) != 0;
        }

        /// <summary>All hits of the ray (triggers included, as Unity's default), in scene order.</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            // Hits come back in scene order here; Unity's RaycastAll gives them in no set order.
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in LiveColliders())
            {
                if (!InMask(c, layerMask)) continue;
                Bounds near = CachedBounds(c);
                near.Expand(BroadMargin);
                float enter;
                if (!near.IntersectRay(ray, out enter) || enter > maxDistance) continue;
                RaycastHit hit;
                if (c.Raycast(ray, out hit, maxDistance)) hits.Add(hit);
            }
            return hits.ToArray();
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
        }

        /// <summary>The nearest hit of the ray within maxDistance on the layers of layerMask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (RaycastHit hit in RaycastAll(ray, maxDistance, layerMask))
            {
                if (!found || hit.distance < hitInfo.distance)
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
        }

        // ---------- the step ----------

        struct Pair : IEquatable<Pair>
        {
            public Collider a, b;
            public bool trigger;
            public Pair(Collider a, Collider b, bool trigger) { this.a = a; this.b = b; this.trigger = trigger; }
            public bool Equals(Pair o)
            {
                return (ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b)) || (ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a));
            }
            public override bool Equals(object obj) { return obj is Pair p && Equals(p); }
            public override int GetHashCode() { return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b); }
        }

        static List<Pair> s_Contacts = new List<Pair>();

        /// <summary>
        /// One physics step (Engine.Step calls it after FixedUpdate): moves non-kinematic rigidbodies (gravity, velocity),
        /// pushes them out of the colliders they fall into, then sends OnTriggerEnter/Stay/Exit (a trigger is involved)
        /// or OnCollisionEnter/Exit (no trigger, and one side has a non-kinematic Rigidbody) to both sides.
        /// </summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            List<Collider> colliders = LiveColliders();
            int n = colliders.Count;

            // The moving rigidbodies, and the one each collider belongs to.
            Rigidbody[] owner = new Rigidbody[n];
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (GameObject go in Engine.AllGameObjects)
            {
                if (go == null || !go.activeInHierarchy) continue;
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb != null && !rb.isKinematic) bodies.Add(rb);
            }
            for (int i = 0; i < n; i++) owner[i] = colliders[i].attachedRigidbody;

            HashSet<Pair> touching = new HashSet<Pair>();
            if (dt > 0f && bodies.Count > 0)
            {
                // Parents first, so setting a child's world position after its parent's keeps both moves.
                bodies = bodies.OrderBy(b => Depth(b.transform)).ToList();
                Vector3[] start = new Vector3[bodies.Count];
                for (int i = 0; i < bodies.Count; i++)
                {
                    bodies[i].Integrate(dt);
                    start[i] = bodies[i].transform.position;
                }
                for (int i = 0; i < bodies.Count; i++)
                    bodies[i].transform.position = start[i] + bodies[i].velocity * dt;
            }

            PhysicsShape[] shapes = new PhysicsShape[n];
            Bounds[] boxes = new Bounds[n];
            for (int i = 0; i < n; i++)
            {
                shapes[i] = colliders[i].WorldShape();
                boxes[i] = shapes[i].Bounds;
            }

            if (dt > 0f && bodies.Count > 0)
            {
                foreach (Rigidbody body in bodies) ResolveBody(body, colliders, owner, shapes, boxes, touching);
                for (int i = 0; i < n; i++)
                {
                    if (!IsDynamic(owner[i])) continue;
                    shapes[i] = colliders[i].WorldShape();
                    boxes[i] = shapes[i].Bounds;
                }
            }

            List<Pair> now = new List<Pair>();
            for (int i = 0; i < n; i++)
            {
                Collider ci = colliders[i];
                for (int j = i + 1; j < n; j++)
                {
                    Collider cj = colliders[j];
                    bool trigger = ci.isTrigger || cj.isTrigger;
                    if (!CanInteract(ci, cj, owner[i], owner[j])) continue;
                    // Trigger pairs pass this test even when neither side has a Rigidbody, so two
                    // static colliders can exchange trigger messages here; Unity sends trigger
                    // messages only when at least one side has a Rigidbody.
                    if (!trigger && !IsDynamic(owner[i]) && !IsDynamic(owner[j])) continue;
                    Pair pair = new Pair(ci, cj, trigger);
                    bool overlap = !trigger && touching.Contains(pair);
                    if (!overlap && boxes[i].Intersects(boxes[j]))
                    {
                        Vector3 normal;
                        float depth;
                        overlap = PhysicsShape.Penetration(shapes[i], shapes[j], out normal, out depth);
                    }
                    if (overlap) now.Add(pair);
                }
            }

            HashSet<Pair> nowSet = new HashSet<Pair>(now);
            HashSet<Pair> before = new HashSet<Pair>(s_Contacts);
            List<Pair> previous = s_Contacts;
            s_Contacts = now;

            foreach (Pair p in now)
            {
                bool stay = before.Contains(p);
                // A solid contact that goes on sends nothing after its Enter here, while Unity
                // sends OnCollisionStay every step while the contact lasts.
                if (p.trigger) Notify(p, stay ? "OnTriggerStay" : "OnTriggerEnter");
                else if (!stay) Notify(p, "OnCollisionEnter");
            }
            foreach (Pair p in previous)
            {
                if (nowSet.Contains(p)) continue;
                // A side that was destroyed, disabled or deactivated gets no exit, as in Unity.
                if (!p.a.IsLive || !p.b.IsLive) continue;
                Notify(p, p.trigger ? "OnTriggerExit" : "OnCollisionExit");
            }
        }

        static int Depth(Transform t)
        {
            int d = 0;
            for (Transform p = t.parent; p != null; p = p.parent) d++;
            return d;
        }

        static bool IsDynamic(Rigidbody rb) { return rb != null && !rb.isKinematic; }

        static bool CanInteract(Collider a, Collider b, Rigidbody ra, Rigidbody rb)
        {
            if (ReferenceEquals(a.gameObject, b.gameObject)) return false;
            if (ra != null && ReferenceEquals(ra, rb)) return false;
            return !LayersIgnored(a, b);
        }

        /// <summary>Pushes a falling body out of solid colliders it does not own, and stops its motion into them.</summary>
        static void ResolveBody(Rigidbody body, List<Collider> colliders, Rigidbody[] owner, PhysicsShape[] shapes, Bounds[] boxes,
            HashSet<Pair> touching)
        {
            for (int i = 0; i < colliders.Count; i++)
            {
                Collider mine = colliders[i];
                if (!ReferenceEquals(owner[i], body) || mine.isTrigger) continue;
                PhysicsShape shape = mine.WorldShape();
                for (int j = 0; j < colliders.Count; j++)
                {
                    Collider other = colliders[j];
                    // Only non-trigger colliders without a non-kinematic body push a body out, so
                    // two moving rigidbodies pass through each other here (they still get
                    // OnCollisionEnter), while Unity separates them.
                    if (other.isTrigger || IsDynamic(owner[j]) || !CanInteract(mine, other, owner[i], owner[j])) continue;
                    if (!shape.Bounds.Intersects(boxes[j])) continue;
                    Vector3 normal;
                    float depth;
                    if (!PhysicsShape.Penetration(shape, shapes[j], out normal, out depth)) continue;
                    body.transform.position += normal * depth;
                    shape = shape.Moved(normal * depth);
                    float into = Vector3.Dot(body.velocity, normal);
                    if (into < 0f) body.velocity -= normal * into;
                    touching.Add(new Pair(mine, other, false));
                }
            }
        }

        static void Notify(Pair p, string message)
        {
            bool collision = message.StartsWith("OnCollision", StringComparison.Ordinal);
            Vector3 va = p.a.attachedRigidbody != null ? p.a.attachedRigidbody.velocity : Vector3.zero;
            Vector3 vb = p.b.attachedRigidbody != null ? p.b.attachedRigidbody.velocity : Vector3.zero;
            Send(p.a, message, collision ? (object)new Collision(p.b, vb - va) : p.b);
            Send(p.b, message, collision ? (object)new Collision(p.a, va - vb) : p.a);
        }

        /// <summary>To the collider's object, and to its rigidbody's object when that is another one (compound body).</summary>
        static void Send(Collider self, string message, object arg)
        {
            if (self == null) return;
            GameObject go = self.gameObject;
            Rigidbody rb = self.attachedRigidbody;
            go.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            if (rb != null && !ReferenceEquals(rb.gameObject, go) && rb.gameObject != null)
                rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
