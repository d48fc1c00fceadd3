// Stand-in for Unity's coroutines and yield instructions (the engine is not here). A coroutine runs at once up to its
// first yield, then resumes at the matching point of a later frame (Engine.Step): yield null / 0 / anything else and
// WaitForSeconds (game time) after Update, WaitForEndOfFrame after OnGUI, WaitForFixedUpdate after the physics step;
// a yielded IEnumerator runs nested, a yielded Coroutine or AsyncOperation is waited for. A coroutine stops when its
// script is destroyed, its GameObject is deactivated, or StopCoroutine(s) is called; an exception ends it (logged).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal Coroutines.Wait wait;
        internal double until;           // WaitForSeconds: game time to resume at
        internal object waitOn;          // Coroutine or AsyncOperation
        internal int frame;              // Time.frameCount when it last yielded
        internal int stamp;              // Coroutines phase stamp when it last yielded

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            this.owner = owner;
            this.methodName = methodName;
            stack.Push(routine);
        }
    }

    internal static class Coroutines
    {
        internal enum Wait { NextFrame, Seconds, EndOfFrame, FixedUpdate, Other }
        internal enum Phase { AfterFixedUpdate, AfterUpdate, EndOfFrame }

        static readonly List<Coroutine> s_Running = new List<Coroutine>();
        static int s_Stamp;

        public static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            GameObject go = owner.gameObject;
            if (owner.destroyed || !go.inScene || !go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine, methodName);
            s_Running.Add(co);
            Advance(co);
            return co;
        }

        /// <summary>Stops the owner's coroutines started by that method name, or all of them (name null).</summary>
        public static void Stop(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in s_Running)
                if ((object)co.owner == owner && (methodName == null || co.methodName == methodName)) co.done = true;
        }

        /// <summary>Resumes the coroutines whose wait ends at this point of the frame.</summary>
        public static void Resume(Phase phase)
        {
            s_Stamp++;
            if (s_Running.Count == 0) return;
            foreach (Coroutine co in s_Running.ToArray())
            {
                if (co.done) continue;
                if (co.owner.destroyed) { co.done = true; continue; }
                if (Ready(co, phase)) Advance(co);
            }
            s_Running.RemoveAll(co => co.done);
        }

        static bool Ready(Coroutine co, Phase phase)
        {
            bool earlier = co.stamp < s_Stamp;   // yielded before this resume point began
            switch (co.wait)
            {
                case Wait.NextFrame: return phase == Phase.AfterUpdate && co.frame < Time.frameCount;
                case Wait.Seconds: return phase == Phase.AfterUpdate && co.frame < Time.frameCount && Time.timeD >= co.until;
                case Wait.EndOfFrame: return phase == Phase.EndOfFrame && earlier;
                case Wait.FixedUpdate: return phase == Phase.AfterFixedUpdate && earlier;
                default:
                    bool finished = co.waitOn is Coroutine other ? other.done : ((AsyncOperation)co.waitOn).isDone;
                    return phase == Phase.AfterUpdate && earlier && finished;
            }
        }

        /// <summary>Runs the coroutine to its next yield (through nested routines) and records what it waits for; when
        /// it ends, the coroutines that yielded it go on at once.</summary>
        static void Advance(Coroutine co)
        {
            Step(co);
            if (!co.done) return;
            foreach (Coroutine waiter in s_Running.ToArray())
                if (!waiter.done && waiter.wait == Wait.Other && (object)waiter.waitOn == co && !waiter.owner.destroyed) Advance(waiter);
        }

        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                if (co.stack.Count == 0) { co.done = true; return; }
                IEnumerator e = co.stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); co.done = true; return; }
                if (co.done) return;
                if (!more) { co.stack.Pop(); continue; }
                object y = e.Current;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.frame = Time.frameCount;
                co.stamp = s_Stamp;
                co.waitOn = null;
                switch (y)
                {
                    case WaitForSeconds w: co.wait = Wait.Seconds; co.until = Time.timeD + w.seconds; break;
                    case WaitForEndOfFrame _: co.wait = Wait.EndOfFrame; break;
                    case WaitForFixedUpdate _: co.wait = Wait.FixedUpdate; break;
                    case Coroutine other when (object)other != co: co.wait = Wait.Other; co.waitOn = other; break;
                    case AsyncOperation op: co.wait = Wait.Other; co.waitOn = op; break;
                    default: co.wait = Wait.NextFrame; break;
                }
                return;
            }
        }
    }
}
