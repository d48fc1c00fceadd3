/*
 * Base component for menus. It holds the localized font and font size, audio clips, and the wind
 * settings used for movement, with empty virtual Create and DestroyElements for subclasses to
 * fill. The font and size depend on whether Localization reports Russian; any other language gets
 * the English values. The size also depends on TextureSelector.IsWideScreen. The public Border,
 * Distanse*, and Speed properties read and write the same fields as the protected ones, so changes
 * made through either are shared.
 */
using UnityEngine;

public class MenuParentNew : MonoBehaviour,IAcceleratableController
{
    protected bool create;
    protected bool isResourceLoaded;

    public Font LocalFont
    {
        get
        {
            return (Localization.GetLanguage == Localization.Languages.Russian) ? fontRussian : fontEnglish;
        }
    }
    public Font fontRussian;
    public Font fontEnglish;

    public int CurrentDeviceScreenFontSize
    {
        get
        {
            // Screen width is checked first, then language; e.g. a wide screen with a non-Russian
            // language gives fontSizeWideScreenEnglish.
            return TextureSelector.IsWideScreen ? (Localization.GetLanguage == Localization.Languages.Russian) ? fontSizeWideScreenRussian : fontSizeWideScreenEnglish : (Localization.GetLanguage == Localization.Languages.Russian) ? fontSizeRussian : fontSizeEnglish;
        }
    }
    public int fontSizeEnglish;
    public int fontSizeWideScreenEnglish;
    public int fontSizeRussian;
    public int fontSizeWideScreenRussian;

    public AudioClip[] audioClips;

    //Ветер///////////////////////////////
    protected float distansePerAngle = 2.5f;
    protected float distansePerZ = 0.02f;
    protected float distansePerOffset = 0.1f;
    protected float distansePerOffsetAngle = 0.005f;
    protected float speed = 15f;

    /// <summary>
    /// Border and the three distance fields are public, so inspector values replace these defaults.
    /// </summary>
    public Vector2 border = new Vector2(20, -20);
    public float buttonDistanse = -20;
    public float backDistanse = 50;
    public float frameDistanse = -50;

    public Vector2 Border
    {
        get
        {
            return border;
        }
        set
        {
            border = value;
        }
    }
    public float DistanseOffset
    {
        get
        {
            return distansePerOffset;
        }
        set
        {
            distansePerOffset = value;
        }
    }
    public float DistanseZ
    {
        get
        {
            return distansePerZ;
        }
        set
        {
            distansePerZ = value;
        }
    }
    public float DistanseAngle
    {
        get
        {
            return distansePerAngle;
        }
        set
        {
            distansePerAngle = value;
        }
    }
    public float DistanseOffsetAngle
    {
        get
        {
            return distansePerOffsetAngle;
        }
        set
        {
            distansePerOffsetAngle = value;
        }
    }
    public float Speed
    {
        get
        {
            return speed;
        }
        set
        {
            speed = value;
        }
    }
    ///////////////////////////////////////
    public virtual void Create() { }
    public virtual void DestroyElements() {}
}
