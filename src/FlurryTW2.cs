/*
 * Static wrapper over the FlurryAgent singleton that starts an analytics session, logs named
 * events and ends the session.
 */
using UnityEngine;

    public class FlurryTW2
    {
        private static string FLURRY_API = "YOUR_FLURRY_API_KEY";

        public static void Init()
        {
            // Calls go through only on Android and iOS players; in the editor and on other
            // platforms every method here does nothing.
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                FlurryAgent.Instance.onStartSession(FLURRY_API);
            }
        }

        public static void SendEvent(string ev)
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                FlurryAgent.Instance.logEvent(ev);
            }
           
        }

        public static void EndSession()
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                FlurryAgent.Instance.onEndSession();
            }
        }

    }
