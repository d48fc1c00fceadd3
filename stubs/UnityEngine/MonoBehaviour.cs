// Stand-in for UnityEngine's MonoBehaviour and ScriptableObject (the engine is not here): the base of the game's
// scripts. Their messages (Awake, Start, Update, ...) are found by name and called by Engine; Invoke and coroutines
// run on game time (Time.time).
using System;
using System.Collections;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Lifecycle state, driven by Engine.
        internal bool awoken;      // Awake was called
        internal bool started;     // Start was called
        internal bool live;        // OnEnable was called and OnDisable not since
        internal bool registered;  // in Engine's per-message lists
        internal Action updateCall, fixedUpdateCall, lateUpdateCall, onGUICall;

        /// <summary>Calls the named method (private too) after time seconds of game time, even while disabled.</summary>
        public void Invoke(string methodName, float time) { Invoker.Add(this, methodName, time, -1f); }
        /// <summary>Calls the named method after time seconds, then every repeatRate seconds, until cancelled.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Invoker.Add(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Invoker.Cancel(this, null); }
        public void CancelInvoke(string methodName) { Invoker.Cancel(this, methodName); }
        public bool IsInvoking(string methodName) { return Invoker.IsInvoking(this, methodName); }

        /// <summary>Runs the routine now up to its first yield; it goes on while this object is active.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) { return Coroutines.Start(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            IEnumerator routine = Messages.CallForRoutine(this, methodName, value);
            return routine == null ? null : Coroutines.Start(this, routine, methodName);
        }
        /// <summary>Stops the coroutines that were started by this method name.</summary>
        public void StopCoroutine(string methodName) { Coroutines.Stop(this, methodName); }
        public void StopAllCoroutines() { Coroutines.Stop(this, null); }

        public static void print(object message) { Debug.Log(message); }
    }

    /// <summary>A data object that lives outside GameObjects.</summary>
    public class ScriptableObject : Object
    {
    }
}
