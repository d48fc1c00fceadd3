/*
 * Sets up a toxic bomb special. setSettings reads base counts and per-level increments, reloads
 * the weapon's own settings, and then scales its damage, radius, lifetime and shot count by level.
 * UseSpecial loads the two bump textures and registers itself, the shot count and the weapon with
 * SpecialTouchManager, and queues a sound for when it is ready. The ISpecialTouchable getters give
 * that manager the mark, the green tint and the loaded textures.
 */
using UnityEngine;

public class SpecialToxicBomb : Special, ITextureLoadable, ISpecialTouchable 
{
    private bool isResourcesLoaded;
    public WeaponToxicBomb weapon;
    public int countOfShots;
    public int countOfShotsAdd;
    public float damageAdd;
    public float radiusAdd;
    public float existTimeAdd;

    public Texture2D markTex;
    public Texture2D bumpTex;
    public Texture2D bumpTex2;

    public Color color = Color.green;

    //ITextureLoadable Members

    public void LoadResources()
    {
        // Loads only when either texture is missing, and the flag is set even if Resources.Load
        // returns null.
        if (bumpTex == null || bumpTex2 == null)
        {
            bumpTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewSpecialsMenu/TouchMenu/" + specialName + "1");
            bumpTex2 = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewSpecialsMenu/TouchMenu/" + specialName + "2");
            isResourcesLoaded = true;
        }
    }

    public void UnLoadResources()
    {
        // Skips unloading when this method loaded nothing, so textures already assigned in the
        // inspector are kept.
        if (isResourcesLoaded == false) return;
        Resources.UnloadAsset(bumpTex);
        Resources.UnloadAsset(bumpTex2);
        bumpTex = bumpTex2 = null;
        isResourcesLoaded = false;
    }

    public bool IsResourcesLoaded
    {
        get { return isResourcesLoaded; }
    }

    //ITextureLoadable Members


    public override void UseSpecial()
    {
        base.UseSpecial();
        LoadResources();
        SpecialTouchManager.instance.AddSpecial(this, countOfShots, weapon);
        SpecialTouchManager.instance.SetOnReady(() => SoundTW.CreateSound(audioClips[0], false, audioClips[0].length));
    }

    public override void setSettings(string name)
    {
        base.setSettings(name);
        countOfShots = XMLTest.GetInt(name, "CountOfShots");
        countOfShotsAdd = XMLTest.GetInt(name, "CountOfShotsAdd");
        damageAdd = XMLTest.GetFloat(name, "PowerAdd");
        radiusAdd = XMLTest.GetFloat(name, "RadiusAdd");
        existTimeAdd = XMLTest.GetFloat(name, "ExistTimeAdd");
        

        // The weapon's settings are reloaded first, so the level bonuses below are added to fresh
        // base values and don't stack over repeated calls; for example, level 3 with PowerAdd 5
        // gives base damage + 10.
        weapon.setSettings(weapon.SettingsName);
        weapon.damage += (levelSpecial - 1) * damageAdd;
        weapon.radius += (levelSpecial - 1) * radiusAdd;
        weapon.existTime += (levelSpecial - 1) * existTimeAdd;
        countOfShots += (levelSpecial - 1) * countOfShotsAdd;
    }

    //ISpecialTouchable Interface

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
        get { return new Vector2(2, 5); }
    }
}
