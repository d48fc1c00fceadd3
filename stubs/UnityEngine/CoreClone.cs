// Stand-in for Unity's Object.Instantiate (the engine is not here): clones a GameObject with its whole hierarchy, every
// component and the components' fields (public and private, inherited too), by reflection. References to objects
// inside the cloned hierarchy (also inside arrays, List<T> and [Serializable] classes/structs) point into the clone;
// other engine objects (assets, outside objects) are shared; values and strings are copied. As in Unity, fields that
// Unity cannot serialize (delegates, dictionaries and other non-[Serializable] classes, readonly or [NonSerialized]
// fields) are not copied: the clone keeps what its constructor gave them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, bool> s_NeedsMap = new Dictionary<Type, bool>();

        public static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if ((object)source == null)
            {
                // A plain asset (material, texture, ...): its copy constructor if it has one, else a field copy.
                ConstructorInfo copyCtor = original.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                    null, new[] { original.GetType() }, null);
                Object copy = copyCtor != null ? (Object)copyCtor.Invoke(new object[] { original }) : original.CloneAsset();
                copy.name = original.name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject root = CreateObjects(source, null, map, pairs);
            foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);

            root.name = source.name + "(Clone)";
            Transform rt = root.transform;
            rt.localPosition = placed ? position : source.transform.position;
            rt.localRotation = placed ? rotation : source.transform.rotation;
            rt.localScale = source.transform.localScale;

            if (!Engine.AssetMode)
            {
                var all = new List<GameObject>();
                GameObject.CollectGameObjects(root, all);
                foreach (GameObject g in all)
                {
                    Engine.AddToScene(g);
                    foreach (Component c in g.components)
                        if (c is MonoBehaviour mb) Engine.Register(mb);
                }
                if (root.activeInHierarchy) Engine.Activate(root);
            }
            return (Object)map[original];
        }

        /// <summary>Makes the clone objects and blank components (no lifecycle yet), recording source → clone.</summary>
        static GameObject CreateObjects(GameObject src, Transform parent, Dictionary<object, object> map,
            List<KeyValuePair<Component, Component>> pairs)
        {
            var dst = new GameObject(src.name, false);
            dst.activeSelfFlag = src.activeSelfFlag;
            dst.tag = src.tag;
            dst.layer = src.layer;
            map[src] = dst;
            map[src.transform] = dst.transform;
            Transform t = dst.transform;
            t.localPosition = src.transform.localPosition;
            t.localRotation = src.transform.localRotation;
            t.localScale = src.transform.localScale;
            if ((object)parent != null)
            {
                t.parentTransform = parent;
                parent.children.Add(t);
            }
            foreach (Component c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.go = dst;
                if (c is Behaviour b) ((Behaviour)nc).enabledFlag = b.enabledFlag;
                dst.components.Add(nc);
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in src.transform.children)
                if (!child.go.destroyed) CreateObjects(child.go, t, map, pairs);
            return dst;
        }

        /// <summary>The fields to copy for a type: instance fields of it and its bases down to the engine's core classes.</summary>
        static FieldInfo[] FieldsOf(Type type)
        {
            if (!s_Fields.TryGetValue(type, out FieldInfo[] fields))
            {
                var list = new List<FieldInfo>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
                    && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(flags))
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Copyable(f.FieldType)) list.Add(f);
                fields = list.ToArray();
                s_Fields[type] = fields;
            }
            return fields;
        }

        static bool Copyable(Type t)
        {
            return t.IsValueType || t == typeof(string) || t == typeof(object) || t.IsInterface || t.IsArray || IsList(t)
                || typeof(Object).IsAssignableFrom(t) || IsSerializableClass(t);
        }

        static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        static bool IsSystemType(Type t) { return (t.Namespace ?? "").StartsWith("System", StringComparison.Ordinal); }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t) && !IsSystemType(t);
        }

        /// <summary>Whether values of the type can hold references that need remapping (false for plain values).</summary>
        static bool NeedsMap(Type t)
        {
            if (t == typeof(string) || t.IsPrimitive || t.IsEnum) return false;
            if (!t.IsValueType) return true;
            if (!s_NeedsMap.TryGetValue(t, out bool needs))
            {
                s_NeedsMap[t] = false;   // guards recursion
                needs = false;
                if (!IsSystemType(t) && t.Namespace != "UnityEngine")
                    foreach (FieldInfo f in FieldsOf(t))
                        needs |= NeedsMap(f.FieldType);
                s_NeedsMap[t] = needs;
            }
            return needs;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in FieldsOf(src.GetType()))
                f.SetValue(dst, Map(f.GetValue(src), map));
        }

        /// <summary>The clone's value for a source value: remapped reference, rebuilt container, or the value itself.</summary>
        static object Map(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = value.GetType();
            if (!NeedsMap(t)) return value;
            if (map.TryGetValue(value, out object done)) return done;
            if (t.IsValueType)
            {
                object box = value;   // a boxed copy already
                foreach (FieldInfo f in FieldsOf(t)) f.SetValue(box, Map(f.GetValue(value), map));
                return box;
            }
            if (value is Array array)
            {
                Type et = t.GetElementType();
                if (array.Rank != 1 || !NeedsMap(et)) { object copy = array.Clone(); map[value] = copy; return copy; }
                Array arr = Array.CreateInstance(et, array.Length);
                map[value] = arr;
                for (int i = 0; i < array.Length; i++) arr.SetValue(Map(array.GetValue(i), map), i);
                return arr;
            }
            if (IsList(t))
            {
                var list = (IList)Activator.CreateInstance(t);
                map[value] = list;
                foreach (object item in (IList)value) list.Add(Map(item, map));
                return list;
            }
            if (IsSerializableClass(t))
            {
                object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                map[value] = copy;
                CopyFields(value, copy, map);
                return copy;
            }
            return value;   // anything else is shared
        }
    }
}
