/*
 * Boss health HUD that loads a background, a health strip and per-boss icon textures from
 * Resources and builds them as GUI planes and a text label under this object. SetVal then updates
 * the strip's texture offset, its colour and the "current/max" text. TurnOn must run before
 * SetVal: it loads the textures and picks the icon by key, and on first use it calls Load to
 * create the planes that SetVal writes to. TurnOff and SetVisible only toggle the GameObject, so
 * the planes stay built. Textures can be unloaded, and the next TurnOn reloads and reassigns them.
 */
using UnityEngine;
using System.Collections.Generic;

public class BossHpBar : UIControllerParent, ITextureLoadable
{
    private Texture2D lifeTex = null;
    private Texture2D backGroundTex = null;

    private Texture2D currentTex = null;
    /// <summary>
    /// Icon textures keyed by boss name. LoadResources fills it and UnLoadResources sets it to
    /// null, so reading it after an unload throws.
    /// </summary>
    public Dictionary<string, Texture2D> iconTex;

    private GUIPlaneController life, icon, background;

    public Color fontColor;
    public Color[] colors;
    Rect labelField;
    private bool isResourcesLoaded = false;
    Text3D lifeText;
    float dist = 100;
    /// <summary>
    /// Gates SetVisible. TurnOn sets it and TurnOff clears it.
    /// </summary>
    bool turnOn = false; 
    /// <summary>
    /// Last values given to SetVal, with val clamped at zero. dif is added to the strip's texture
    /// offset.
    /// </summary>
    public float val, valMax, dif;

    public void LoadResources()
    {
        // The flag keeps repeated calls from loading again or adding duplicate keys, which
        // Dictionary.Add would reject with an exception.
        if (!isResourcesLoaded)
        {
            backGroundTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/BossHP/podlogka");
            lifeTex = (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/BossHP/energy_boss");
            Debug.Log("load " + backGroundTex);
            iconTex = new Dictionary<string, Texture2D>();
            // These four keys are the only ones iconTex holds, so TurnOn with any other key throws
            // KeyNotFoundException.
            iconTex.Add("bossCyclop", (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/BossHP/bossCyclop"));
            iconTex.Add("bossCyborg", (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/BossHP/bossCyborg"));
            iconTex.Add("bossCopter", (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/BossHP/bossCopter"));
            iconTex.Add("bossVandal", (Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/BossHP/bossVandal"));
            isResourcesLoaded = true;

        }
    }
    public void UnLoadResources()
    {
        if (isResourcesLoaded)
        {
            Resources.UnloadAsset(backGroundTex);
            Resources.UnloadAsset(lifeTex);
            Resources.UnloadAsset(iconTex["bossCyborg"]);
            Resources.UnloadAsset(iconTex["bossCopter"]);
            Resources.UnloadAsset(iconTex["bossCyclop"]);
            Resources.UnloadAsset(iconTex["bossVandal"]);
            // The planes built by Load keep their old texture references until TurnOn reassigns
            // them.
            currentTex = lifeTex = backGroundTex = null;
            iconTex.Clear();
            iconTex = null;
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
    /// <summary>
    /// Returns the background's screen rect, or an empty rect before Load has run. BossParent
    /// places its speech cloud from this value.
    /// </summary>
    public Rect GetPosition
    {
        get
        {
            if (show)
                return background.ScreenRect;
            else
                return new Rect(0, 0, 0, 0);
            
        }
    }
    public float GetZ
    {
        get
        {
            if (show)
            {
                return icon.Z;
            }
            else return UICamera.distanseUI;
        }
    }

    /// <summary>
    /// Builds the planes only once. The rect argument is not read; placement comes from the
    /// background texture size scaled by TextureSelector. Needs backGroundTex, lifeTex and
    /// currentTex already loaded, which TurnOn arranges.
    /// </summary>
    public override void Load(Rect rect)
    {
        if (!Show)
        {

            // Places the background half a scaled size in from Screen.width and Screen.height, so
            // its position follows the texture and scale rather than a fixed screen fraction.
            parentRect = new Rect(
               Screen.width - backGroundTex.width * 0.5f * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent,
               Screen.height - backGroundTex.height * 0.5f * TextureSelector.ScaleTextureSize.y,
               backGroundTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent,
               backGroundTex.height * TextureSelector.ScaleTextureSize.y);


            background = GUIPlaneController.Create(parentRect, backGroundTex, true);
            background.Transform3D.parent = transform;
            background.Z = UICamera.distanseUI + dist;

            parentRect = background.GetCurrentRect;
            float icW = currentTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
            float icH = currentTex.height * TextureSelector.ScaleTextureSize.y;
            icon = GUIPlaneController.Create(
                new Rect(background.GetCurrentRect.x + background.GetCurrentRect.width * 0.485f - icW * 0.5f,
                    background.GetCurrentRect.y - background.GetCurrentRect.height * 0.45f + icH * 0.5f,
                    icW,
                    icH), currentTex, true);
            icon.Transform3D.parent = transform;
            icon.Z = UICamera.distanseUI + dist - 1f;

            float lifeW = lifeTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
            // Only a tenth of the strip texture's height is used. Together with the Tile below and
            // the 10 passed to OffSet in SetVal, the strip shows one tenth of the texture at a
            // time.
            float lifeH = lifeTex.height * TextureSelector.ScaleTextureSize.y * 0.1f;
            life = GUIPlaneController.Create(
                new Rect(background.GetCurrentRect.x - background.GetCurrentRect.width * 0.4f + lifeW * 0.5f,
                         background.GetCurrentRect.y + background.GetCurrentRect.height * 0.41f - lifeH * 0.5f,
                         lifeW,
                         lifeH), lifeTex, true);
            life.Transform3D.parent = transform;
            life.Z = UICamera.distanseUI + dist - 10f;
            life.Tile = new Vector2(1, 0.1f);


            labelField = new Rect(
                life.GetCurrentRect.x - life.GetCurrentRect.width * 0.55f,
                life.GetCurrentRect.y - life.GetCurrentRect.height * 3.5f,
                life.GetCurrentRect.width,
                background.Height * 0.5f);

            // The label rect is built top-left relative to the strip and converted to a centre
            // rect for Text3D. It is parented to the background so it moves with it.
            lifeText = Text3D.CreateText(UICamera.TopLeftRectToCenterRect(labelField), string.Empty, 40);
            lifeText.Transform3D.parent = background.Transform3D;
            lifeText.Z = icon.Z-2;
            SetVal(1, 1);

            show = true;
        }
    }


    /// <summary>
    /// Requires Load to have run, since it writes to life and lifeText.
    /// </summary>
    public void SetVal(float val, float valMax)
    {
        // Only the stored field and the text are clamped at zero. OffSet and GetMix receive the
        // parameter as passed.
        this.val = val>0f? val:0;
        this.valMax = valMax;

        life.OffSet = new Vector2(0,OffSet(val, valMax, 10)+dif);
        life.MainColor = GetMix(val, valMax, colors);

        // At zero or below the strip is hidden rather than drawn empty.
        if (val <= 0.0f)
        {
            life.Visible = false;
        }
        else
        {
            life.Visible = true;
        }

        // Both values are truncated to int, so 1234.7 of 3000 shows as 1234/3000.
        lifeText.Text = (int)this.val + "/" + (int)valMax;
    }
    /// <summary>
    /// Returns itself so callers can chain the call, as BossParent does to keep the reference and
    /// read iconTex.
    /// </summary>
    public BossHpBar TurnOn(string key)
    {
        if (show)
        {
            gameObject.SetActive(true);
            // After UnLoadResources the existing planes hold released textures, so reloading also
            // reassigns them.
            if (!isResourcesLoaded)
            {
                LoadResources();
                background.Tex2d = backGroundTex;
                life.Tex2d = lifeTex;
            }
            currentTex = iconTex[key];
            icon.Tex2d = currentTex;
            turnOn = true;
        }
        else
        {
            // On first use the icon must be chosen before Load, because Load sizes the icon plane
            // from currentTex.
            gameObject.SetActive(true);
            LoadResources();
            currentTex = iconTex[key];
            Load(new Rect(Screen.width * 0.9f, Screen.height * 0.2f,
                           Screen.width * 0.2f, Screen.height * 0.1f));
            turnOn = true;
        }
        return this;
    }
    /// <summary>
    /// Does nothing while turned off, so a bar that was switched off cannot be shown this way. The
    /// log line runs either way.
    /// </summary>
    public void SetVisible(bool vis)
    {
        if (turnOn)
        {
            gameObject.SetActive(vis);
        }
        Debug.Log("Vis = " + vis);
    }
    public void TurnOff()
    {
        if (show)
        {
            // The bar is hidden before turnOn is cleared, because SetVisible ignores calls once
            // the flag is false.
            SetVisible(false);
            turnOn = false;
        }
    }

    /// <summary>
    /// Splits 0..1 into colors.Length equal bands, shifts the ratio back by half a band and blends
    /// each colour with the next. With three colours and v/vMax 0.25, the band is 1/3, the ratio
    /// 0.0833, idx 0 and lerp 0.25, giving 75% colors[0] and 25% colors[1]. Full health gives idx
    /// 2, which returns the last colour exactly.
    /// </summary>
    Color GetMix(float v, float vMax, Color[] colors)
    {
        if (colors.Length > 1)
        {
            float avgPersent = 1f / colors.Length;
            float curPercent = v / vMax - avgPersent * 0.5f;
            curPercent = curPercent > 1 ? 1 : curPercent < 0 ? 0 : curPercent;
            int idx = (int)(curPercent * colors.Length);
            if (idx >= colors.Length - 1)
            {
                return colors[colors.Length - 1];
            }
            else
            {
                float dif = curPercent - idx * avgPersent;
                float lerp = dif / avgPersent;
                // The result is opaque, because only r, g and b are blended and the three-argument
                // Color constructor sets alpha to 1.
                Color res = new Color(colors[idx].r * (1 - lerp) + colors[idx + 1].r * lerp,
                    colors[idx].g * (1 - lerp) + colors[idx + 1].g * lerp,
                    colors[idx].b * (1 - lerp) + colors[idx + 1].b * lerp);
                return res;
            }
        }
        else if (colors.Length > 0)
        {
            // A single colour is returned unchanged, and an empty array falls back to white.
            return colors[0];
        }
        else
        {
            return Color.white;
        }
    }
}
