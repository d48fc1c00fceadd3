/*
 * Air strike special: using it hands a number of shots and a weapon to SpecialTouchManager, and
 * the shot count, damage and radius grow with the upgrade level. It also supplies the marker
 * texture, color and two bump textures for the touch effect. The bump textures are loaded by name
 * on use and unloaded on request.
 */
using UnityEngine;

public class SpecialAirStrike : Special,ITextureLoadable,ISpecialTouchable {
    
    private bool isResourcesLoaded = false;

    public int countOfShots = 5;
    public int countOfShotsAdd;
    public float damageAdd;
    public float radiusAdd;

    public AirStrikeWeapon weapon;
    public Texture2D markTex;
    public Texture2D bumpTex;
    public Texture2D bumpTex2;
    public Color color = Color.cyan;

    public void LoadResources()
    {
        // Textures that are already assigned are kept. isResourcesLoaded is set only when textures
        // are loaded here, so UnLoadResources does nothing for textures assigned by other means.
        if (bumpTex == null || bumpTex2 == null)
        {
            bumpTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewSpecialsMenu/TouchMenu/" + specialName + "1");
            bumpTex2 = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewSpecialsMenu/TouchMenu/" + specialName + "2");
            isResourcesLoaded = true;
        }
    }

    public void UnLoadResources()
    {
        if (isResourcesLoaded)
        {
            Resources.UnloadAsset(bumpTex);
            Resources.UnloadAsset(bumpTex2);
            bumpTex = bumpTex2 = null;

            isResourcesLoaded = false;
        }
    }

    public bool IsResourcesLoaded
    {
        get { return isResourcesLoaded; }
    }

    public override void UseSpecial()
    {
        // The base call spends a use and resets the cooldown before the strike is queued.
        base.UseSpecial();

        LoadResources();

        SpecialTouchManager.instance.AddSpecial(this, countOfShots, weapon);

        SpecialTouchManager.instance.SetOnReady(delegate ()
        {
            SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
        });
    }

    public override void setSettings(string name)
    {
        base.setSettings(name);

        countOfShots = XMLTest.GetInt(name, "CountOfShots");
        countOfShotsAdd = XMLTest.GetInt(name, "CountOfShotsAdd");
        damageAdd = XMLTest.GetFloat(name, "PowerAdd");
        radiusAdd = XMLTest.GetFloat(name, "RadiusAdd");

        // The weapon's own settings are reloaded before scaling, so calling setSettings again does
        // not stack the per-level bonuses.
        weapon.setSettings(weapon.SettingsName);
        weapon.damage += (levelSpecial - 1) * damageAdd;
        weapon.radius += (levelSpecial - 1) * radiusAdd;

        // For example, CountOfShots 5, CountOfShotsAdd 1 and level 3 give 5 + 2 * 1 = 7 shots.
        countOfShots += (levelSpecial - 1) * countOfShotsAdd;
    }

    public Texture2D MarkTex
    {
        get { return markTex; }
    }

    public bool HasMark
    {
        get { return true; }
    }

    public bool HasColorEffect
    {
        get { return true; }
    }

    public Color ColorEffect
    {
        get { return color; }
    }

    public Texture2D BumpTex
    {
        get { return bumpTex; }
    }

    public Texture2D BumpTex2
    {
        get { return bumpTex2; }
    }

    public Vector2 InstensityFromTo
    {
        // This range is fixed and is not read from settings.
        get { return new Vector2(2, 5); }
    }
}
