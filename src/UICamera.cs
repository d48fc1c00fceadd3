/*
 * Drives a UI rendered in 3D through one camera, kept as a static singleton. Awake stores the
 * instance and camera, maps each UIElement value to a prefab by array index, computes size scale
 * factors and starts RecountKoefs every 5 seconds. Load must run after Awake, because it uses
 * camera2d and instance to build the click and press detectors and koefWidth. Update normalizes
 * tilt around a rolling baseline and passes it to every registered IAcceleratable. The static
 * Add/Remove overloads keep the element list, the detectors and the tilt list in step, and the
 * Convert helpers map top-left screen positions onto camera rays.
 */
using UnityEngine;
using System.Collections.Generic;
[RequireComponent(typeof(Camera))]
public class UICamera : MonoBehaviour
{
    /// <summary>
    /// Each value must equal the index of its prefab in UIElements, because Awake builds the map by
    /// position in that array.
    /// </summary>
    public enum UIElement : byte
    {
        Button = 0,
        Image = 1,
        Label = 2,
        ImageMask = 3,
        ButtonPress = 4,
        AccelButton = 5,
        AccelPlane = 6,
        AccelPlaneAngleOnly = 7,
        ButtonPressAtlas = 8,
        UIText = 9,
    }
    public enum MaterialType : byte
    {
        Standrard,TextureOnly,TextureAlpha
    }

    /// <summary>
    /// Counts the samples taken since the last RecountKoefs, which divides by it to get the
    /// average.
    /// </summary>
    private int frames = 1;



    public MonoBehaviour[] UIElements;



    public Light uiLight;

    public static UICamera instance;

    public static float KoefWidth
    {
        get
        {
            return instance.koefWidth;
        }
    }

    public static Camera camera2d;

    static Ray ray;

    static ClickDetector clickDetector;

    static PressDetector pressDetector;
    /// <summary>
    /// The tilt formulas scale by distanseUI - Z, so an element with Z equal to 100 does not move
    /// with tilt.
    /// </summary>
    public static float distanseUI = 100f;
    public static List<IUITransform> elements = new List<IUITransform>();

    public static List<IAcceleratable> accelElements = new List<IAcceleratable>();
    /// <summary>
    /// Holds the camera's Euler angles turned 180 degrees about Y; ConvertRotation starts from
    /// this, so zero angles face the camera.
    /// </summary>
    public static Vector3 perpendicular;

	public Vector2 koeficient = new Vector2();
    public static Vector2 ScaleKoef
    {
        get
        {
            return instance.koeficient;
        }
    }

    public static Vector2 Center
    {
        get
        {
            return new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        }
    }

    public static Light UILight
    {
        get
        {
            return instance.uiLight;
        }
        set
        {
            instance.uiLight = value;
        }
    }
    public static void Load()
    {
        clickDetector = new ClickDetector(true);
        pressDetector = new PressDetector(true);
        // koefWidth is screen pixels per world unit, measured between two points 1 unit along the
        // rays through the bottom corners. For example, 1024 px over points 2 units apart gives
        // 512.
        Ray r = camera2d.ScreenPointToRay(new Vector3(0, 0, 0));
        Vector3 p1 = r.GetPoint(1);
        r = camera2d.ScreenPointToRay(new Vector3(Screen.width, 0, 0));
        Vector3 p2 = r.GetPoint(1);
        Debug.Log("P1 = " + p1 + " p2 = " + p2);
        float f = Vector3.Distance(p1, p2);
        instance.koefWidth = Screen.width / f;
    }

    void Awake()
    {
        instance = this;
        camera2d = camera;
        perpendicular = instance.transform.rotation.eulerAngles + new Vector3(0, -180, 0);
        prefabsUIelements = new Dictionary<UIElement, MonoBehaviour>();
       
        for (byte i = 0; i < UIElements.Length; i++)
        {
            prefabsUIelements[(UIElement)i] = UIElements[i];

        }
        // The first call runs immediately with koefsSum at zero, which sets the baseline to (0, 0)
        // and resets frames.
        InvokeRepeating("RecountKoefs", 0f, 5f);
        // Both factors are fixed here from the screen height and the orthographic size, and
        // ConvertSize and ConvertWidth/Height use them.
        koeficient.x = xkoef / (float)Screen.height * (float)camera2d.orthographicSize * 0.01f;
        koeficient.y = ykoef / (float)Screen.height * (float)camera2d.orthographicSize * 0.01f;
    }
    protected float koeficientOver = 0.1f;
	void Update()
    {
        // On phones the raw accelerometer is read; elsewhere the inspector field axes stands in,
        // and both branches use the same math.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.WP8Player)
        {
            Vector3 dir = Input.acceleration;
            Vector3 xdir = Vector3.zero;

            if (dir.x > koefs.x)
            {
                if (Mathf.Abs(1f - koefs.x) > koeficientOver)
                {
                    // Readings above the baseline map onto 0..1 and readings below map onto -1..0.
                    // For example, baseline 0.2 and reading 0.6 give 0.4 / 0.8 = 0.5, and reading
                    // -0.4 gives -0.6 / 1.2 = -0.5.
                    xdir.x = (dir.x - koefs.x) / (1f - koefs.x);
                }
                else
                {
                    // When the baseline is within the threshold of ±1, the division would nearly
                    // be by zero, so a fixed ±koeficientOver (or ±0.1 on the lower side) is used.
                    xdir.x = Mathf.Sign(dir.x) * koeficientOver;
                }
            }
            else
            {
                if (Mathf.Abs(1f + koefs.x) > 0.1f)
                {
                    xdir.x = (dir.x - koefs.x) / (koefs.x + 1f);
                }
                else
                {
                    xdir.x = Mathf.Sign(dir.x) * 0.1f;
                }
            }
            if (dir.y > koefs.y)
            {
                if (Mathf.Abs(1f - koefs.y) > koeficientOver)
                {
                    xdir.y = (dir.y - koefs.y) / (1f - koefs.y);
                }
                else
                {
                    xdir.y = Mathf.Sign(dir.y) * koeficientOver;
                }
            }
            else
            {
                if (Mathf.Abs(1f + koefs.y) > 0.1f)
                {
                    xdir.y = (dir.y - koefs.y) / (koefs.y + 1f);
                }
                else
                {
                    xdir.y = Mathf.Sign(dir.y) * 0.1f;
                }
            }

            // Clamps both axes to [-1, 1], which the tilt formulas expect after they multiply by
            // Border.
            xdir.x = xdir.x > 1f ? 1f : xdir.x < -1f ? -1f : xdir.x;
            xdir.y = xdir.y > 1f ? 1f : xdir.y < -1f ? -1f : xdir.y;

            foreach (IAcceleratable accel in accelElements)
            {
                accel.OnAccelerate(xdir);
            }

            // Raw readings are summed so that RecountKoefs can average them into the next
            // baseline. The neutral tilt therefore follows how the device was held over the last 5
            // seconds.
            koefsSum.x += dir.x;
            koefsSum.y += dir.y;

            frames++;
        }
        else
        {
            Vector3 dir = (Vector3)axes;
            Vector3 xdir = Vector3.zero;

            if (dir.x > koefs.x)
            {
                if (Mathf.Abs(1f - koefs.x) > koeficientOver)
                {
                    xdir.x = (dir.x - koefs.x) / (1f - koefs.x);
                }
                else
                {
                    xdir.x = Mathf.Sign(dir.x) * koeficientOver;
                }
            }
            else
            {
                if (Mathf.Abs(1f + koefs.x) > 0.1f)
                {
                    xdir.x = (dir.x - koefs.x) / (koefs.x + 1f);
                }
                else
                {
                    xdir.x = Mathf.Sign(dir.x) * 0.1f;
                }
            }
            if (dir.y > koefs.y)
            {
                if (Mathf.Abs(1f - koefs.y) > koeficientOver)
                {
                    xdir.y = (dir.y - koefs.y) / (1f - koefs.y);
                }
                else
                {
                    xdir.y = Mathf.Sign(dir.y) * koeficientOver;
                }
            }
            else
            {
                if (Mathf.Abs(1f + koefs.y) > 0.1f)
                {
                    xdir.y = (dir.y - koefs.y) / (koefs.y + 1f);
                }
                else
                {
                    xdir.y = Mathf.Sign(dir.y) * 0.1f;
                }
            }

            xdir.x = xdir.x > 1f ? 1f : xdir.x < -1f ? -1f : xdir.x;
            xdir.y = xdir.y > 1f ? 1f : xdir.y < -1f ? -1f : xdir.y;

            foreach (IAcceleratable accel in accelElements)
            {
                accel.OnAccelerate(xdir);
            }

            koefsSum.x += dir.x;
            koefsSum.y += dir.y;

            frames++;
        }
    }

    Vector2 koefs;
    Vector2 koefsSum;
    void RecountKoefs()
    {
        // The guard stops a division by zero if no Update ran since the previous recount.
        if (frames <= 0)
            frames = 1;
        koefs.x = koefsSum.x / frames;
        koefs.y = koefsSum.y / frames;
        koefsSum = Vector2.zero;
        frames = 0;
    }


    /// <summary>
    /// The overload is chosen by the argument's static type at compile time, so callers must cast
    /// to the interface whose registration they want.
    /// </summary>
    public static void AddElement(IUITransform element)
    {
        elements.Add(element);
    }

    public static void AddElement(IClickAble element)
    {
        AddElement((IUITransform)element);
        clickDetector.AddClickArea(element);
    }

    public static void AddElement(IPressAble element)
    {
        AddElement((IUITransform)element);
        pressDetector.AddClickArea(element);
    }
    public static void AddElement(UIButtonPressableAcceleratable element)
    {
        accelElements.Add(element);
        AddElement((IPressAble)element);
    }
    /// <summary>
    /// Acceleratable planes go only into the tilt list and are not added to elements or to either
    /// detector.
    /// </summary>
    public static void AddElement(UIPlaneAcceleratable element)
    {
        accelElements.Add(element);
    }
    public static void RemoveElement(UIPlaneAcceleratable element)
    {
        accelElements.Remove(element);
    }
    public static void RemoveElement(IUITransform element)
    {
        elements.Remove(element);
    }

    public static void RemoveElement(IClickAble element)
    {
        RemoveElement((IUITransform)element);
        clickDetector.RemoveArea(element);
    }

    public static void RemoveElement(IPressAble element)
    {
        RemoveElement((IUITransform)element);
        pressDetector.RemoveArea(element);
    }
    public static void RemoveElement(UIButtonPressableAcceleratable element)
    {
        accelElements.Remove(element);
        RemoveElement((IPressAble)element);
    }
    public static void ConvertCoordinates(Vector2 pos, IUITransform element)
    {
        // Screen y is flipped because UI positions count down from the top, while Unity screen
        // points count up from the bottom. The element is then placed Z units along the camera
        // ray.
        Vector3 posTemp = new Vector3(pos.x, Screen.height - pos.y, 0);
        ray = camera2d.ScreenPointToRay(posTemp);
        element.Transform3D.localPosition = ray.GetPoint(element.Z);
    }

    public static Vector3 ConvertCoordinates(Vector2 pos, float z, bool force)
    {
        // Unless force is set, x is remapped through TextureSelector's offset and width percentage
        // before the ray is cast.
        Vector3 posTemp = new Vector3(!force ? TextureSelector.OffSetX + pos.x * TextureSelector.WidthPercent : pos.x, Screen.height - pos.y, 0);
        ray = camera2d.ScreenPointToRay(posTemp);
        return ray.GetPoint(z);

    }
    public static void ConvertSize(Vector2 size, IUITransform element)
    {
        element.Width = size.x * ScaleKoef.x;
        element.Height = size.y * ScaleKoef.y;
    }
    public static float ConvertWidth(float width, bool force)
    {
        return width * ScaleKoef.x * (force ? 1f : TextureSelector.WidthPercent);
    }
    public static float ConvertHeight(float height)
    {
        return height * ScaleKoef.y;
    }

    public static void ConvertRotation(Vector3 angles, IUITransform element)
    {
        element.Transform3D.rotation = Quaternion.Euler(perpendicular);
        element.Transform3D.Rotate(angles);
    }
    public static Rect CenterRectToTopLeftRect(Rect rect)
    {
        // For example, the centre rect (100, 100, 40, 20) becomes (80, 90, 40, 20).
        return new Rect(rect.x - rect.width * 0.5f, rect.y - rect.height * 0.5f, rect.width, rect.height);
    }
    public static Rect TopLeftRectToCenterRect(Rect rect)
    {
        return new Rect(rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f, rect.width, rect.height);
    }
    public static Rect LeftMidRectFromCenter(Rect centerRect)
    {
        // Only x moves, by half the width, so the result sits at the left edge's midpoint.
        return new Rect(centerRect.x - centerRect.width * 0.5f, centerRect.y, centerRect.width, centerRect.height);
    }

    public static Rect RightMidRectFromCenter(Rect centerRect)
    {
        return new Rect(centerRect.x + centerRect.width * 0.5f, centerRect.y, centerRect.width, centerRect.height);
    }
    public float xkoef = 3.981018f;
    public float ykoef = 4.120f;
    public Vector2 axes;
    public float koefWidth;
    public static Dictionary<UIElement, MonoBehaviour> prefabsUIelements;

    void OnGUI()
    {
    }

    public Material[] typeMaterials;

    public static Material GetMaterialByType(MaterialType type)
    {
        // The enum value is the array index, so typeMaterials must be in the order Standrard,
        // TextureOnly, TextureAlpha.
        return instance.typeMaterials[(byte)type];
    }

}
