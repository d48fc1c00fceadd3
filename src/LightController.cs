/*
 * Gives static access to the light on one scene object, whose Awake stores itself in instance.
 * Every static member reads or writes instance.light, so each of them throws on a null instance if
 * called before that Awake. The two-argument SetIntensity fades the light over time, and the other
 * setters apply a value at once.
 */
using UnityEngine;


public class LightController : MonoBehaviour 
{
    public static LightController instance;

    public static float defaultIntensity = 0.5f;
    public static Color defaultColor = Color.white;
    public static float CurrentIntensity
    {
        get
        {
            return instance.light.intensity;
        }
    }

    private void Awake()
    {
        instance = this;
    }

    //стандартные настройки
    public static void SetDefault()
    {
        instance.light.intensity = defaultIntensity;
        instance.light.color = defaultColor;
    }
    public static void SetIntensity(float intens)
    {
        instance.light.intensity = intens;
    }
    public static void SetColor(Color color)
    {
        instance.light.color = color;
    }
    //затенение
    public static void SetIntensity(float intens, float time)
    {
        // E.g. fading from 1 to 0.5 over 2 s gives dfk 0.5 and speed 0.25. The per-frame delegate
        // subtracts speed * deltaTime, and another delegate assigns intens exactly.
        float dfk = instance.light.intensity - intens;//direction fraction koef
        float speed = dfk / time;
        UIAnimation.NewUpdate(instance, delegate {}, delegate { instance.light.intensity = intens; }, delegate { instance.light.intensity -= speed * Time.deltaTime; }, time);
    }
    public static float preSpecialIntensity;
}
