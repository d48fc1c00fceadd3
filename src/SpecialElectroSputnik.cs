/*
 * Gives the touch manager countOfShots placements of an Impulse item, loading the two touch bump
 * textures first. Its settings scale the shot count and the item's radius and damage linearly with
 * levelSpecial, after the item reads its own settings block. Clip 0 plays when the touch manager
 * reports ready, and clip 1 plays after a delay equal to clip 1's length.
 */
using UnityEngine;

public class SpecialElectroSputnik : Special, ITextureLoadable, ISpecialTouchable
{
	private bool isResourcesLoaded = false;
	public int countOfShots = 4;
    public int countOfShotsAdd;
    public float damageAdd;
    public float radiusAdd;
    public Impulse item;

    /// <summary>
    /// No mark texture is assigned by default, although HasMark reports true.
    /// </summary>
    public Texture2D markTex = null;
    public Texture2D bumpTex;
    public Texture2D bumpTex2;
    public Color color = Color.blue;


    public void LoadResources()
    {
        // Textures reload only when either one is missing; the paths end in specialName plus 1 or
        // 2.
        if (bumpTex == null || bumpTex2 == null)
        {
            bumpTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewSpecialsMenu/TouchMenu/" + specialName + "1");
            bumpTex2 = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewSpecialsMenu/TouchMenu/" + specialName + "2");
            isResourcesLoaded = true;
        }
    }

    public void UnLoadResources()
    {
        // Only a pair loaded by LoadResources is unloaded; both references are then cleared.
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
        get
        {
            return isResourcesLoaded;
        }
    }

    public override void UseSpecial()
    {
        base.UseSpecial();
		LoadResources(); // Загружаем текстуры

        SpecialTouchManager.instance.AddSpecial(this, countOfShots, item);
		
		// Включаем звук отработки способности
		SpecialTouchManager.instance.SetOnReady( () => SoundTW.CreateSound( audioClips[0], false, audioClips[0].length ) );
        // The delay equals clip 1's own length before clip 1 itself plays.
        SpecialTouchManager.instance.SetDelay(audioClips[1].length, () => PlaySound());
    }

    private void PlaySound()
    {
        SoundTW.CreateSound(audioClips[1], false, audioClips[1].length);
    }

    public override void setSettings(string name)
    {
        base.setSettings(name);
        damageAdd = XMLTest.GetFloat(name, "DamageAdd");
        radiusAdd = XMLTest.GetFloat(name, "RadiusAdd");
        // The config value replaces the field initializer of 4.
        countOfShots = XMLTest.GetInt(name, "CountOfShots");
        countOfShotsAdd = XMLTest.GetInt(name, "CountOfShotsAdd");
        // The item reads its own settings block first, and the level bonuses are added afterwards;
        // e.g. radius 3 with RadiusAdd 0.5 gives 4 at level 3.
        item.setSettings(item.SettingsName);
        item.radius += (levelSpecial - 1) * radiusAdd;
        item.damage += (levelSpecial - 1) * damageAdd;
        // Shots grow linearly, e.g. CountOfShots 4 with CountOfShotsAdd 1 gives 6 at level 3.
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
        get { return new Vector2(2, 8); }
    }
}
