// Stand-in for Unity's script messages (the engine is not here): finds a script's Awake, Start, Update, ... by name
// through reflection (private and inherited methods too, most derived first), cached per type, and calls them the way
// Unity's console would: an exception is printed (Debug.LogException) and the game goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Messages
    {
        public MethodInfo Awake, Start, Update, FixedUpdate, LateUpdate, OnGUI, OnEnable, OnDisable, OnDestroy, OnApplicationQuit;

        static readonly Dictionary<Type, Messages> s_ByType = new Dictionary<Type, Messages>();
        static readonly Dictionary<(Type, string), MethodInfo[]> s_Named = new Dictionary<(Type, string), MethodInfo[]>();

        public static Messages For(Type type)
        {
            if (!s_ByType.TryGetValue(type, out Messages m))
            {
                m = new Messages
                {
                    Awake = Parameterless(type, "Awake"),
                    Start = Parameterless(type, "Start"),
                    Update = Parameterless(type, "Update"),
                    FixedUpdate = Parameterless(type, "FixedUpdate"),
                    LateUpdate = Parameterless(type, "LateUpdate"),
                    OnGUI = Parameterless(type, "OnGUI"),
                    OnEnable = Parameterless(type, "OnEnable"),
                    OnDisable = Parameterless(type, "OnDisable"),
                    OnDestroy = Parameterless(type, "OnDestroy"),
                    OnApplicationQuit = Parameterless(type, "OnApplicationQuit"),
                };
                s_ByType[type] = m;
            }
            return m;
        }

        /// <summary>Instance methods of that name on the script's own classes (not the engine's), most derived first.</summary>
        static MethodInfo[] Named(Type type, string name)
        {
            if (!s_Named.TryGetValue((type, name), out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                    foreach (MethodInfo m in t.GetMethods(flags))
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1 && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                            list.Add(m);
                found = list.ToArray();
                s_Named[(type, name)] = found;
            }
            return found;
        }

        public static MethodInfo Parameterless(Type type, string name)
        {
            foreach (MethodInfo m in Named(type, name))
                if (m.GetParameters().Length == 0) return m;
            return null;
        }

        /// <summary>The method SendMessage calls: one taking the value if there is one, else a parameterless one.</summary>
        static MethodInfo ForValue(Type type, string name, object value)
        {
            foreach (MethodInfo m in Named(type, name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    return m;
            }
            return Parameterless(type, name);
        }

        /// <summary>Calls a message; an IEnumerator result is started as a coroutine (as Unity does for Start).</summary>
        public static void Invoke(MonoBehaviour mb, MethodInfo m, object value = null)
        {
            try
            {
                object result = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
                if (result is IEnumerator routine) Coroutines.Start(mb, routine, null);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
        }

        public static void Call(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>A delegate for a per-frame message (fast to call each frame).</summary>
        public static Action Bind(MonoBehaviour mb, MethodInfo m)
        {
            if (m == null) return null;
            if (m.ReturnType == typeof(void)) return (Action)m.CreateDelegate(typeof(Action), mb);
            return () => Invoke(mb, m);
        }

        /// <summary>SendMessage to one GameObject: every script with the method, disabled ones too; false if none had it.</summary>
        public static bool Send(GameObject go, string name, object value)
        {
            if (!go.inScene || go.destroyed || !go.activeInHierarchy) return false;
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                MethodInfo m = ForValue(mb.GetType(), name, value);
                if (m == null) continue;
                received = true;
                Invoke(mb, m, value);
            }
            return received;
        }

        /// <summary>For StartCoroutine(string[, value]): calls the named IEnumerator method and returns the routine.</summary>
        public static IEnumerator CallForRoutine(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = ForValue(mb.GetType(), name, value);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + name + "' couldn't be started!");
                return null;
            }
            try { return (IEnumerator)m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return null;
        }
    }
}
