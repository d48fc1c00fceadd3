// Stand-in for UnityEngine.Object (the engine is not here): base of every engine object, with a name, an instance id,
// Unity's "fake null" (a destroyed Object compares == null and is false as a bool), Instantiate and Destroy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_LastId;

        int m_Id = ++s_LastId;
        string m_Name;
        /// <summary>Set once the object is really destroyed (end of the frame of Destroy, or its delay).</summary>
        internal bool destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public override string ToString() { return destroyed ? "null" : (name ?? "") + " (" + GetType().FullName + ")"; }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            if (other == null) return destroyed;
            return other is Object o && this == o;
        }
        public override int GetHashCode() { return m_Id; }

        /// <summary>Clones a GameObject (or the GameObject of a Component) with its whole hierarchy; see Cloner.</summary>
        public static Object Instantiate(Object original) { return Cloner.Instantiate(original, false, default, default); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Instantiate(original, false, default, default); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Instantiate(original, true, position, rotation);
        }

        /// <summary>Destroys at the end of this frame, or once t seconds of game time have passed.</summary>
        public static void Destroy(Object obj) { Engine.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }

        /// <summary>Keeps the object's root through Application.LoadLevel(Async).</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if ((object)go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        /// <summary>The components (or GameObjects) of that type on active scene objects.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.AllGameObjects)
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { found.Add(go); continue; }
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }

        /// <summary>The first component of that type on an active scene object, or null.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            Object[] all = FindObjectsOfType(typeof(T));
            return all.Length > 0 ? (T)all[0] : null;
        }

        /// <summary>A copy of a non-GameObject asset (for Instantiate of materials and the like).</summary>
        internal Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.m_Id = ++s_LastId;
            copy.destroyed = false;
            return copy;
        }
    }
}
