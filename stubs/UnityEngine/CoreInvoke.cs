// Stand-in for Unity's delayed calls (MonoBehaviour.Invoke / InvokeRepeating; the engine is not here): due times are in
// game time (Time.time, so they stop while Time.timeScale is 0); calls go on while the script is disabled or its object
// inactive, as in Unity, and end when the script is destroyed or the call is cancelled.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Invoker
    {
        sealed class Entry
        {
            public MonoBehaviour owner;
            public string method;
            public double due;
            public float rate;   // < 0: once
            public long order;
            public bool dead;
        }

        static readonly List<Entry> s_Entries = new List<Entry>();
        static long s_Order;

        public static void Add(MonoBehaviour owner, string method, float time, float repeatRate)
        {
            s_Entries.Add(new Entry { owner = owner, method = method, due = Time.timeD + time, rate = repeatRate, order = ++s_Order });
        }

        public static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (Entry e in s_Entries)
                if ((object)e.owner == owner && (method == null || e.method == method)) e.dead = true;
        }

        public static bool IsInvoking(MonoBehaviour owner, string method)
        {
            foreach (Entry e in s_Entries)
                if (!e.dead && (object)e.owner == owner && (method == null || e.method == method)) return true;
            return false;
        }

        /// <summary>Runs the calls due by now, earliest first; a repeating call catches up if its rate is below a frame.</summary>
        public static void RunDue()
        {
            double now = Time.timeD;
            List<Entry> due = s_Entries.FindAll(e => !e.dead && e.due <= now);
            due.Sort((a, b) => a.due != b.due ? a.due.CompareTo(b.due) : a.order.CompareTo(b.order));
            foreach (Entry e in due)
            {
                for (int n = 0; !e.dead && e.due <= now && n < 1000; n++)
                {
                    if (e.owner.destroyed) { e.dead = true; break; }
                    if (e.rate < 0f) e.dead = true;              // a one-shot is over before it runs
                    else if (e.rate > 0f) e.due += e.rate;
                    else e.due = now + 1e-9;                     // rate 0: once a frame
                    MethodInfo m = Messages.Parameterless(e.owner.GetType(), e.method);
                    if (m == null)
                    {
                        Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
                        e.dead = true;
                        break;
                    }
                    Messages.Invoke(e.owner, m);
                }
            }
            s_Entries.RemoveAll(e => e.dead || e.owner.destroyed);
        }
    }
}
