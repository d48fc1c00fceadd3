/*
 * Sets up TeslaScript's lightning weapon, glow material and spark effect from purchased upgrades
 * and the current skin. RefreshAccess reads the two upgrade flags from Prefs. If the basic weapon
 * is equipped, Reset puts in weapon 1 when chain lightning is owned, applies glow material 0 and
 * recolours materials 0 and 2 for the skin. Sparks are picked per skin from separate arrays for
 * wide and normal screens and are exposed through the static CurrentSparks. With runInPlayMode
 * set, the colours are applied again every frame, so edits to the colour fields take effect at
 * once.
 */
using UnityEngine;

public class WeaponChanger : MonoBehaviour
{
    public Color colorDefaultSkin = Color.blue;
    public Color colorActiveDefaultSkin = Color.blue;
    public Color colorRedArmy = Color.red;
    public Color colorActiveRedArmy = Color.red;
    public Color colorBlackSkin = Color.magenta;
    public Color colorActiveBlackSkin = Color.magenta;

    public float brightnessColorDefaultSkin = 5f;
    public float brightnessColorActiveDefaultSkin = 10f;
    public float brightnessColorRedArmy = 5f;
    public float brightnessColorActiveRedArmy = 10f;
    public float brightnessColorBlackSkin = 5f;
    public float brightnessColorActiveBlackSkin = 10f;

    public WeaponTeslaParent[] weapons;
    public Material[] glowEffects;
    public TeslaScript teslaScript;
    public bool[] access;
    /// <summary>
    /// CurrentSparks reads through this instance, so it needs Awake to have run. It returns null
    /// until Reset has been called.
    /// </summary>
    public static WeaponChanger instance;

    public bool runInPlayMode;
    public LightningSparksControl[] sparks;
    public LightningSparksControl[] sparksScale;
    private LightningSparksControl currentSparks;

    void Awake()
    {
        instance = this;
        // Index 0 is chain lightning and index 1 is sphere lightning. Both stay off until
        // RefreshAccess runs.
        access = new bool[2] { false, false };
    }

    void OnGUI()
    {
    }

    void Update()
    {
        if (runInPlayMode)
        {
            UpdateColors();
        }
    }

    private void UpdateColors()
    {
        if (SkinMenu.CurrentSkin == SkinMenu.SkinNames.redArmy)
        {
            // These material objects are changed directly, so the new colour shows on every
            // renderer that uses them.
            glowEffects[0].SetColor("_Color", this.colorRedArmy);
            glowEffects[0].SetFloat("_ElectricityBrightness", this.brightnessColorRedArmy);
            glowEffects[2].SetColor("_Color", this.colorActiveRedArmy);
            glowEffects[2].SetFloat("_ElectricityBrightness", this.brightnessColorActiveRedArmy);
        }
        else if (SkinMenu.CurrentSkin == SkinMenu.SkinNames.blackSkin)
        {
            glowEffects[0].SetColor("_Color", this.colorBlackSkin);
            glowEffects[0].SetFloat("_ElectricityBrightness", this.brightnessColorBlackSkin);
            glowEffects[2].SetColor("_Color", this.colorActiveBlackSkin);
            glowEffects[2].SetFloat("_ElectricityBrightness", this.brightnessColorActiveBlackSkin);
        }
        else
        {
            glowEffects[0].SetColor("_Color", this.colorDefaultSkin);
            glowEffects[0].SetFloat("_ElectricityBrightness", this.brightnessColorDefaultSkin);
            glowEffects[2].SetColor("_Color", this.colorActiveDefaultSkin);
            glowEffects[2].SetFloat("_ElectricityBrightness", this.brightnessColorActiveDefaultSkin);
        }
    }

    public void RefreshAccess()
    {
        if (Prefs.GetInt("upgradeChainLightning") > 0)
        {
            access[0] = true;
        }
        else
        {
            access[0] = false;
        }

        if (Prefs.GetInt("upgradeSphereLightning") > 0)
        {
            access[1] = true;
        }
        else
        {
            access[1] = false;
        }

        // Reset only runs while the basic prefab is equipped, so any other equipped weapon is left
        // alone. For example, once chain lightning is bought, weapons[0] is replaced by
        // weapons[1].
        if (teslaScript.lightningPreFab == weapons[0])
        {
            Reset();
        }
    }

    public void Reset()
    {
        if (access[0])
        {
            teslaScript.lightningPreFab = weapons[1];
        }
        else
        {
            teslaScript.lightningPreFab = weapons[0];
        }

        // Material 0 is always assigned here. Material 2 is only recoloured, never assigned.
        teslaScript.TeslaGlowEffect.material = glowEffects[0];

        this.UpdateColors();
        this.currentSparks = this.GetSparks();
    }

    private LightningSparksControl GetSparks()
    {
        // Skin index matches UpdateColors: red army uses 1, black skin 2, and any other skin 0. On
        // a wide screen the entry comes from sparksScale instead of sparks.
        if (SkinMenu.CurrentSkin == SkinMenu.SkinNames.redArmy)
        {
            return TextureSelector.IsWideScreen ? this.sparksScale[1] : this.sparks[1];
        }
        else if (SkinMenu.CurrentSkin == SkinMenu.SkinNames.blackSkin)
        {
            return TextureSelector.IsWideScreen ? this.sparksScale[2] : this.sparks[2];
        }
        else
        {
            return TextureSelector.IsWideScreen ? this.sparksScale[0] : this.sparks[0];
        }
    }

    public static LightningSparksControl CurrentSparks
    {
        get { return instance.currentSparks; }
    }
}
