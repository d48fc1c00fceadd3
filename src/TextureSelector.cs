using UnityEngine;

/// <summary>
/// Picks the art set and the UI metrics for the device: the texture folder (by resolution), how
/// texture pixels map to screen pixels, the 4:3 area the menus are laid out in, the device class
/// and the font sizes. Initiate (MainMenuTW.Start, AsyncLoad2) works them out from Screen and
/// Application.platform; reading any value before that works them out too.
/// </summary>
public static class TextureSelector
{
    /// <summary>The art set: its menus are drawn for a screen of 1024x768 times 0.5, 1 or 2.</summary>
    public enum Size : byte
    {
        X512,
        X1024,
        X2048,
    }

    /// <summary>
    /// The device class. SDDevice (a weak, low-resolution device) comes first, so cast to
    /// CustomDeviceType it reads as Bad.
    /// </summary>
    public enum DeviceType : byte
    {
        SDDevice,
        iPhone,
        Tablet,
        iPad,
        High,
        Computer,
        Landscape,
        OpenGL,
        iOS,
    }

    /// <summary>The device class seen as a quality level; cast from DeviceType.</summary>
    public enum CustomDeviceType : byte
    {
        Bad,
        Normal,
        Good,
    }

    // The screen the menus are designed for (4:3); wider screens show them in a centred 4:3 area.
    const float designWidth = 1024f;
    const float designHeight = 768f;
    const float designAspect = designWidth / designHeight;

    static bool initiated;
    static Size textureSize;
    static DeviceType deviceType;
    static Vector2 scaleTextureSize;
    static Vector2 scaleIPhone;
    static bool isWideScreen;
    static float widthPercent;
    static float offSetX;
    static int defaultSize, buttonFontSize, topSize;
    static Font currentFont;

    public static void Initiate()
    {
        float width = Screen.width;
        float height = Screen.height;
        float shortSide = Mathf.Min(width, height);
        float aspect = Mathf.Max(width, height) / shortSide;

        if (shortSide > 900f)
            textureSize = Size.X2048;
        else if (shortSide >= 400f)
            textureSize = Size.X1024;
        else
            textureSize = Size.X512;

        RuntimePlatform platform = Application.platform;
        if (platform == RuntimePlatform.IPhonePlayer)
            deviceType = aspect < 1.45f ? DeviceType.iPad : DeviceType.iPhone;
        else if (platform == RuntimePlatform.Android || platform == RuntimePlatform.WP8Player)
        {
            if (shortSide < 480f)
                deviceType = DeviceType.SDDevice;
            else if (aspect >= 1.45f)
                deviceType = DeviceType.iPhone;
            else
                deviceType = shortSide >= 1200f ? DeviceType.High : DeviceType.Tablet;
        }
        else
            deviceType = DeviceType.Computer;

        // Texture pixels to screen pixels. x is relative to the whole width: callers multiply it
        // by WidthPercent, which brings it back into the 4:3 area with square pixels.
        float artScale = textureSize == Size.X2048 ? 2f : textureSize == Size.X1024 ? 1f : 0.5f;
        scaleTextureSize = new Vector2(width / (designWidth * artScale), height / (designHeight * artScale));

        widthPercent = Mathf.Min(1f, height * designAspect / width);
        offSetX = (width - width * widthPercent) * 0.5f;
        isWideScreen = width / height > 1.4f;
        // Buttons and panels are drawn bigger on phone-shaped screens, to stay easy to tap.
        scaleIPhone = isWideScreen ? new Vector2(1.25f, 1.25f) : Vector2.one;

        float fontScale = height / designHeight;
        defaultSize = Mathf.RoundToInt(28f * fontScale);
        buttonFontSize = Mathf.RoundToInt(34f * fontScale);
        topSize = Mathf.RoundToInt(44f * fontScale);

        initiated = true;
    }

    static void Ensure()
    {
        if (!initiated)
            Initiate();
    }

    /// <summary>The folder of the art set, as in "NewMenuFinal/" + TextureFolder + "/...".</summary>
    public static string TextureFolder
    {
        get { Ensure(); return textureSize.ToString(); }
    }

    public static Size TextureSize
    {
        get { Ensure(); return textureSize; }
    }

    /// <summary>Screen pixels per texture pixel, on x and y.</summary>
    public static Vector2 ScaleTextureSize
    {
        get { Ensure(); return scaleTextureSize; }
    }

    /// <summary>True on screens clearly wider than 4:3 (phones).</summary>
    public static bool IsWideScreen
    {
        get { Ensure(); return isWideScreen; }
    }

    /// <summary>The width of the centred 4:3 area as a share of the screen width (1 on 4:3).</summary>
    public static float WidthPercent
    {
        get { Ensure(); return widthPercent; }
    }

    /// <summary>The left edge of the centred 4:3 area, in screen pixels.</summary>
    public static float OffSetX
    {
        get { Ensure(); return offSetX; }
    }

    /// <summary>The extra scale of buttons and panels on wide screens.</summary>
    public static Vector2 ScaleIPhone
    {
        get { Ensure(); return scaleIPhone; }
    }

    public static DeviceType CurrentDeviceType
    {
        get { Ensure(); return deviceType; }
    }

    /// <summary>Full-screen image effects (blur, vignetting, noise) only on strong devices.</summary>
    public static bool PostEffectsWorks
    {
        get { Ensure(); return deviceType == DeviceType.High || deviceType == DeviceType.Computer; }
    }

    public static FontStyle CurrentFontStyle
    {
        get { return FontStyle.Normal; }
    }

    public static Font CurrentFont
    {
        get
        {
            if (currentFont == null)
                currentFont = (Font)Resources.Load("Fonts/mainFont", typeof(Font));
            return currentFont;
        }
    }

    public static int DefaultSize
    {
        get { Ensure(); return defaultSize; }
    }

    public static int ButtonFontSize
    {
        get { Ensure(); return buttonFontSize; }
    }

    /// <summary>The font size of menu titles.</summary>
    public static int TopSize
    {
        get { Ensure(); return topSize; }
    }

    /// <summary>The Resources path of a full-screen background image of the current art set.</summary>
    public static string FoneLoad(string name, string folder)
    {
        return "NewMenuFinal/" + TextureFolder + "/" + folder + "/" + name;
    }
}
