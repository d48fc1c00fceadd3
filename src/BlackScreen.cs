/*
 * Fades a full-screen plane drawn with the black material to hide screen changes. SwitchScreens
 * fades the plane in, runs the caller's action while the screen is covered, fades out, removes the
 * plane, then fires OnSwitchEnd once and resets it. TurnScreen does a single fade between the
 * given alphas and then runs its action. Both share one static plane and one current animation, so
 * starting either one stops and removes any fade still running. Awake must run first, because the
 * material is read from the stored instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlackScreen : MonoBehaviour
{
    
    public   Material blackMat;
    static GUIPlaneController plane;
    static BlackScreen instanse;
    static AnimationCurve alphaCurve;
    static IAnimation current;
    /// <summary>
    /// Handlers added here run once, at the end of the next SwitchScreens, and are then cleared.
    /// </summary>
    public static System.Action OnSwitchEnd = delegate { };
    static System.Action f1;
    static System.Action f2;
    static System.Action f3;

    /// <summary>
    /// Экземпляр экранной плоскости заставки.
    /// </summary>
    public static GUIPlaneController BlackPlane
    {
        get
        {
            return plane;
        }
    }

    void Awake()
    {
        instanse = this;
    }

    /// <summary>
    /// Переключает экран с подзтемнением.
    /// </summary>
    /// <param name="switchFunc"></param>
    public static void SwitchScreens(System.Action switchFunc)
    {
        // Uses one-second fades both in and out.
        SwitchScreens(1, switchFunc, 1f);
    }

    /// <summary>
    /// Переключает экран с задымлением.
    /// </summary>
    /// <param name="blackTime">Время проявления затемнения.</param>
    /// <param name="switchFunc">Функция, выполняющаяся в начале переключения экрана - после затемнения.</param>
    /// <param name="transparentTime">Время пропадания затемнения.</param>
    public static void SwitchScreens(float blackTime, System.Action switchFunc, float transparentTime)
    {

        // A running fade is stopped and its plane removed, so only one overlay exists at a time.
        if (plane != null && plane.gameObject != null)
        {
            ThreadAnimationMain.RemoveIAnimation(current);
            plane.Remove();
        }

        // The rect is centred on the screen and covers all of it. For example, 1920x1080 gives the
        // centre (960, 540).
        plane = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f, Screen.width, Screen.height), null);
        plane.Z = 2;
        plane.Mat = instanse.blackMat;
        plane.ForcePosition = true;
        plane.ScreenRect = new Rect(Screen.width * 0.5f, Screen.height * 0.5f, Screen.width, Screen.height);
        // Starts fully transparent, so the first AlphaTo fades from 0 to 1.
        plane.Alpha = 0;

        current = UIAnimation.AlphaTo(plane, 1, blackTime, 0f, () => { }, () =>
        {
            // switchFunc runs only once the plane is fully opaque, so the change is hidden behind
            // it.
            switchFunc();
            current = UIAnimation.AlphaTo(plane, 0, transparentTime, 0, () => { }, () =>
            {
                plane.Remove();
               
                OnSwitchEnd();
                // Resetting to an empty delegate keeps old handlers from firing on a later switch.
                OnSwitchEnd = delegate { };
            });
        });
    }

    public static void TurnScreen(float fromAlpha, float toAlpha, float time, 
        System.Action func)
    {
        if (plane != null && plane.gameObject != null)
        {
            ThreadAnimationMain.RemoveIAnimation(current);
            plane.Remove();
        }

        plane = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f, Screen.width, Screen.height), null);
        plane.Z = 1;
        plane.Mat = instanse.blackMat;
        plane.ForcePosition = true;
        plane.ScreenRect = new Rect(Screen.width * 0.5f, Screen.height * 0.5f, Screen.width, Screen.height);

        // Unlike SwitchScreens, the action runs after this single fade ends, and OnSwitchEnd is
        // not raised.
        current = UIAnimation.AlphaFromTo(plane, fromAlpha, toAlpha, time, 0f, () => { }, () =>
        {
            func();
            plane.Remove();
        });
    }
}
