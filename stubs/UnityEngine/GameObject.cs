// Stand-in for UnityEngine's GameObject (the engine is not here): a named, tagged object holding a Transform and
// components; SetActive drives the lifecycle (Engine); Find and FindGameObjectsWithTag search the active scene objects.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        /// <summary>Made in Engine's asset mode (a prefab): not in the scene, no lifecycle, not found by Find.</summary>
        internal bool isAsset;
        internal bool inScene;
        internal bool dontDestroyOnLoad;
        readonly Transform m_Transform;

        public GameObject(string name) : this(name, true) { }

        /// <summary>Makes the object; register=false is for Instantiate, which fills it in before it enters the scene.</summary>
        internal GameObject(string name, bool register)
        {
            this.name = name;
            m_Transform = new Transform();
            m_Transform.go = this;
            components.Add(m_Transform);
            isAsset = Engine.AssetMode;
            if (register && !isAsset) Engine.AddToScene(this);
        }

        public Transform transform { get { return m_Transform; } }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; } = "Untagged";
        public int layer { get; set; }

        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; (object)t != null; t = t.parentTransform)
                    if (!t.go.activeSelfFlag) return false;
                return true;
            }
        }
        public void SetActive(bool value) { Engine.SetActive(this, value); }

        public bool CompareTag(string tag) { return this.tag == tag; }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType) { return Engine.AddComponent(this, componentType); }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        /// <summary>By class name, e.g. GetComponent("Vignetting").</summary>
        public Component GetComponent(string type)
        {
            foreach (Component c in components)
                if (c.GetType().Name == type || c.GetType().FullName == type) return c;
            return null;
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components)
                if (c is T found) list.Add(found);
            return list.ToArray();
        }

        /// <summary>Depth first over this object and its children; only active objects unless includeInactive.</summary>
        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default;
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            if (includeInactive || activeInHierarchy) CollectInChildren(this, includeInactive, c => { if (c is T found) list.Add(found); });
            return list.ToArray();
        }
        /// <summary>As in Unity, the array's element type is the type asked for, so it can be cast to T[].</summary>
        public Component[] GetComponentsInChildren(Type type)
        {
            var list = new List<Component>();
            if (activeInHierarchy) CollectInChildren(this, false, c => { if (type.IsInstanceOfType(c)) list.Add(c); });
            var result = (Component[])Array.CreateInstance(type, list.Count);
            list.CopyTo(result);
            return result;
        }
        static void CollectInChildren(GameObject go, bool includeInactive, Action<Component> visit)
        {
            foreach (Component c in go.components) visit(c);
            foreach (Transform child in go.transform.children)
                if (includeInactive || child.go.activeSelfFlag) CollectInChildren(child.go, includeInactive, visit);
        }

        /// <summary>On this object or the nearest parent that has one (active objects only).</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; (object)t != null; t = t.parentTransform)
                if (t.go.activeInHierarchy && t.go.GetComponent<T>() is T found) return found;
            return default;
        }

        /// <summary>Calls the named method on every MonoBehaviour of this (active) object, disabled ones too.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        internal static void CollectGameObjects(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.transform.children) CollectGameObjects(child.go, into);
        }

        // Unity 4's shortcut properties.
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Camera camera { get { return GetComponent<Camera>(); } }
        public Light light { get { return GetComponent<Light>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }
        public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
        public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

        /// <summary>An active scene object by name, or by path "A/B/C" from a root.</summary>
        public static GameObject Find(string name)
        {
            if (name == null) return null;
            bool isPath = name.Contains('/');
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in Engine.AllGameObjects)
            {
                if (!go.activeInHierarchy) continue;
                if (!isPath) { if (go.name == name) return go; continue; }
                if ((object)go.transform.parentTransform != null || go.name != parts[0]) continue;
                Transform t = go.transform;
                for (int i = 1; i < parts.Length && (object)t != null; i++) t = t.Find(parts[i]);
                if ((object)t != null && t.go.activeInHierarchy) return t.go;
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject go in Engine.AllGameObjects)
                if (go.tag == tag && go.activeInHierarchy) list.Add(go);
            return list.ToArray();
        }
    }
}
