/*
 * Grants one placement of an AtomicBombScript through the touch manager and pauses the level while
 * the ability plays out. UseSpecial first loads the two bump textures, then registers with
 * SpecialTouchManager, switches the level on with a 5 s pause and disables the tesla and ordinary
 * touch input. It plays clip 0 once the touch manager reports ready, and after 0.1 s it removes
 * this special from its hot slot. The mark, color and bump properties hand these textures and the
 * tint to whatever draws the touch overlay.
 */
using UnityEngine;

public class SpecialAtomicBomb : Special, ITextureLoadable, ISpecialTouchable
{

    private bool isResourcesLoaded = false;
    public AtomicBombScript atom;

    public Texture2D markTex;
    public Texture2D bumpTex;
    public Texture2D bumpTex2;
    public Color color = Color.red;

    public void LoadResources()
    {
        // Textures reload only when either one is missing, so repeated uses keep the loaded pair;
        // each path ends in specialName plus the suffix 1 or 2.
        if (bumpTex == null || bumpTex2 == null)
        {
            bumpTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewSpecialsMenu/TouchMenu/" + specialName + "1");
            bumpTex2 = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewSpecialsMenu/TouchMenu/" + specialName + "2");
            isResourcesLoaded = true;
        }
    }

    public void UnLoadResources()
    {
        // Only a pair loaded by LoadResources is unloaded, and both references are cleared so the
        // next LoadResources loads again.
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


    public override void CheckConsumable()
    {
        // When no uses are left, the stored upgrade entry for this special is set to 0.
        if (countOfUseSpecial <= 0)
        {
            Prefs.SetInt("upgrade" + specialName, 0);
        }
    }

    public override void UseSpecial()
    {
        base.UseSpecial();
        LoadResources(); // Загружаем текстуры
        // The count of 1 gives the touch manager a single bomb placement.
        SpecialTouchManager.instance.AddSpecial(this, 1, atom);
        Level.instance.enabled = true;
        Level.instance.SetPause(5f);
        TeslaScript.instance.enabled = false;
        TouchManager.instanse.enabled = false;
        SpecialTouchManager.instance.SetOnReady(() =>{
                // Включаем звук отработки способности
                SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
            });
        SpecialTouchManager.instance.SetDelay(0.1f, () =>{
            // IsSpecialInHots returns a negative index when the special sits in no hot slot, and
            // then nothing is cleared.
            int temp = SpecialsLogic.IsSpecialInHots(this);
            if (temp >= 0)
            {
                SpecialsLogic.instance.hotsSpecials[temp].Clear();
                LevelUIController.instanse.UpdateHotSpecials();
            }
        });
    }
    public override void setSettings(string name)
    {
        base.setSettings(name);
        // The bomb script reads its own settings block, named by its SettingsName, not by this
        // special's name.
        atom.setSettings(atom.SettingsName);
    }

    public bool HasMark
    {
        get { return true; }
    }

    public Texture2D MarkTex
    {
        get { return markTex; }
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
