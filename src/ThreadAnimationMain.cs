/*
 * Ticks every registered IAnimation once per frame from Update, passing a delta time. That delta
 * is normally Time.deltaTime. When Time.deltaTime is zero, as with a time scale of 0, the delta
 * this class measures from the real-time clock is used instead. The animation list and timing
 * fields are static and are created in Awake, so adding, removing or clearing before Awake throws.
 */
using UnityEngine;
using System.Collections.Generic;

public class ThreadAnimationMain : MonoBehaviour
{
    /// <summary>
    /// Анимации которым нужно FixedTick
    /// </summary>
    static List<IAnimation> animations;
    /// <summary>
    /// Последний выданный дилтаТайм
    /// </summary>
    static float lastDeltaTime;

    static float lastRealTime;


    static float xDeltaTime = 0.02f;
    public static float LastDeltaTime
    {
        get
        {
            return lastDeltaTime;
        }
    }

    public static float XDeltaTime
    {
        get
        {
            // A negative measured delta falls back to 0.02.
            if (xDeltaTime < 0)
                return 0.02f;

            return xDeltaTime;
        }
    }

    void Awake()
    {
        animations = new List<IAnimation>();

        lastRealTime = Time.realtimeSinceStartup;
        lastDeltaTime = xDeltaTime = 0.02f;

        Debug.Log("last real + " + Time.realtimeSinceStartup );
    }


    public static void AddIAnimation(IAnimation ani)
    {
        animations.Add(ani);
    }
    public static void RemoveIAnimation(IAnimation ani)
    {
        animations.Remove(ani);
    }
    public static void ClearAll()
    {
        animations.Clear();
    }
    void Start() { UpdateXDelta(); }
    void Update()
    {
        UpdateXDelta();

        // Count is reread on each pass, so animations added during a tick also run in the same
        // frame.
        for (int i = 0; i < animations.Count; i++)
            animations[i].FixedTick(lastDeltaTime);
    }

    private void UpdateXDelta()
    {
        Debug.Log("X = " + XDeltaTime + "  real = " + LastDeltaTime + " real = " + lastRealTime + "  time " + Time.realtimeSinceStartup);
        // Real seconds since the previous call; e.g. 10.00 then 10.03 gives 0.03.
        xDeltaTime = Time.realtimeSinceStartup - lastRealTime;

        // Time.deltaTime is zero when the time scale is 0; the measured real delta then keeps
        // animations moving.
        if (Time.deltaTime != 0)
            lastDeltaTime = Time.deltaTime;
        else
            lastDeltaTime = XDeltaTime;

        lastRealTime = Time.realtimeSinceStartup;
    }

}
