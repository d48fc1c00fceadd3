/*
 * Builds a status bar from three textured planes (icon, background, fill) and two text labels, all
 * parented to the given transform and laid out to the right of leftCenterPosition. The constructor
 * sizes each plane from its texture size times the TextureSelector scale factors and the scale
 * argument. The fill and both labels are placed from the icon's and background's current rects, so
 * those two must be created first. BarValue picks the fill frame and rewrites the "val/valMax"
 * label. Low starts an icon pulse that chains itself through animation callbacks, and Remove tears
 * down all five elements.
 */
using UnityEngine;

public class BarController
{
    public GUIPlaneController icon;
    public GUIPlaneController back;
    public GUIPlaneController fore;

    private Text3D barWord;
    private Text3D barValue;

    /// <summary>
    /// The fill texture holds this many frames stacked vertically; the plane's height is divided by
    /// it and its tile is 1/frames, so one frame shows at a time.
    /// </summary>
    private float frames = 26;
    /// <summary>
    /// Number of alternating grow and shrink steps in one pulse; with 6 steps there are 3 of each,
    /// so 1.2^3 * (1/1.2)^3 = 1 and the icon ends at its starting size.
    /// </summary>
    private int needTimes = 6;
    private float scaleIconLow = 1.2f;
    private float timeAni = 0.15f;

    public BarController(Texture2D iconTex, Texture2D backTex, Texture2D foreTex, float scale, Vector2 leftCenterPosition, float widthNeed, Transform parent, float z, Font font,int fontSize,string barName)
    {
        float iconW = iconTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * scale;
        float iconH = iconTex.height * TextureSelector.ScaleTextureSize.y * scale;
        // Rect x is used as the plane's centre, so adding half the width puts the icon's left edge
        // at leftCenterPosition.x.
        icon = GUIPlaneController.Create(new Rect(leftCenterPosition.x + iconW * 0.5f, leftCenterPosition.y, iconW, iconH), iconTex);
        icon.Transform3D.parent = parent;
        icon.Z = z - 1;

        //-------------back------------
        float backW = backTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * scale;
        float backH = backTex.height * TextureSelector.ScaleTextureSize.y * scale;
        float widthInField = backW;
        // widthNeed is capped at the scaled texture width, so tiledX falls in (0, 1]; e.g. backW
        // 200 and widthNeed 150 give tiledX 0.75.
        widthNeed = widthNeed > widthInField ? widthInField : widthNeed;
        float tiledX = widthNeed / widthInField;
        tiledX = tiledX > 1f ? 1f : tiledX;
        // With the numbers above, the plane is 150 wide and centred at x + 150 - 75, so its right
        // edge lands at x + widthNeed.
        back = GUIPlaneController.Create(new Rect(leftCenterPosition.x + widthNeed - backW * tiledX * 0.5f, leftCenterPosition.y + backH * 0.5f, backW * tiledX, backH), backTex);
        back.Transform3D.parent = parent;
        back.Z = z;
        back.Tile = new Vector2(tiledX, 1);
        // Tile 0.75 with offset 0.25 shows the right-hand 75% of the texture, cropping the
        // background from the left.
        back.OffSet = new Vector2(1 - tiledX, 0);

        //-------------fore------------
        float foreW = foreTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * scale;
        float foreH = foreTex.height * TextureSelector.ScaleTextureSize.y * scale / frames;
        // 95% of the gap from the icon's right edge to the background's right edge; e.g. a gap of
        // 180 gives 171, and foreW 200 then gives foreKoef 0.855 after the cap at 1.
        float xNeedForBarEnd = (back.GetCurrentRect.x + back.GetCurrentRect.width * 0.5f - (icon.GetCurrentRect.x + icon.GetCurrentRect.width * 0.5f)) * 0.95f;
        foreKoef = xNeedForBarEnd / foreW;
        foreKoef = foreKoef > 1 ? 1 : foreKoef;

        float k = 0.5f;
        // Centres the fill halfway between the icon's right edge and a point just inside the
        // background's right edge, shifted right by half the unused fraction of the fill width.
        fore = GUIPlaneController.Create(new Rect((icon.GetCurrentRect.x + icon.GetCurrentRect.width * 0.5f + back.GetCurrentRect.x + back.GetCurrentRect.width * 0.475f) * k + (1 - foreKoef) * foreW * 0.5f, back.GetCurrentRect.y - back.GetCurrentRect.height * 0.225f, foreW, foreH), foreTex);
        fore.Transform3D.parent = parent;
        fore.Z = back.Z - 1;
        fore.Tile = new Vector2(1, 1f / frames);
        // Same expression as a full bar in BarValue when foreKoef is below 0.99.
        fore.OffSet = new Vector2(0, UIControllerParent.OffSet(foreKoef * 0.9f, 1,(int)frames) - 0.0015f);

        //-------------word------------
        barWord = Text3D.CreateText(new Rect(icon.GetCurrentRect.x + icon.GetCurrentRect.width * 0.55f, icon.GetCurrentRect.y - icon.GetCurrentRect.height * 0.25f, foreW, icon.GetCurrentRect.height), barName, font,TextureSelector.CurrentFontStyle, fontSize);
        barWord.Transform3D.parent = parent;
        barWord.Z = icon.Z - 1;
        barWord.Anchor = TextAnchor.MiddleLeft;

        //-------------value-----------
        barValue = Text3D.CreateText(new Rect(back.GetCurrentRect.x + back.GetCurrentRect.width * 0.4f * (1+ tiledX) * 0.5f, back.GetCurrentRect.y + back.GetCurrentRect.height * 0.25f, backW, backH * 0.25f), "100/100", font,TextureSelector.CurrentFontStyle, fontSize);
        barValue.Transform3D.parent = parent;
        barValue.Z = back.Z - 1;
        barValue.Anchor = TextAnchor.MiddleRight;

        // Shows a full bar and replaces the "100/100" placeholder text with "3000/3000".
        BarValue(3000, 3000);

        iconStart = false;
    }

    private float foreKoef;
    
    public void BarValue(float val, float valMax)
    {
        // A valMax of zero or less is ignored, so neither the fill nor the label changes.
        if(valMax > 0)
        { 
            float koef = val / valMax;
            // Ratio clamped to [0, 1]; e.g. 150/100 becomes 1 and -5/100 becomes 0.
            koef = koef > 1 ? 1 : koef < 0 ? 0 : koef;
            // A full bar uses 90% of foreKoef unless the fill nearly fits (>= 0.99); e.g. foreKoef
            // 0.855 at half value passes 0.855 * 0.9 * 0.5 ≈ 0.385.
            float forKoef = foreKoef >= 0.99f ? 1 : 0.9f;
            fore.OffSet = new Vector2(0, UIControllerParent.OffSet(foreKoef * forKoef * koef, 1, (int)frames) - 0.0015f);
            // The int casts truncate toward zero, so 99.7 shows as 99.
            barValue.Text = ((int)(val)).ToString() + "/" + ((int)valMax).ToString();
        }
    }
    public void Remove()
    {
        back.Remove();
        fore.Remove();
        icon.Remove();

        barValue.Remove();
        barWord.Remove();
    }

    private bool iconStart;
    private bool iconGrow;
    private int iconTimes;

    public void Low()
    {
        // Calls during a running pulse do nothing; iconStart is cleared only when Switch has run
        // needTimes steps.
        if (!iconStart)
        {
            iconGrow = true;
            iconTimes = 0;
            Switch();
            iconStart = true;
        }
    }

    private void Switch()
    {
        if (iconTimes < needTimes)
        {
            // Switch is the width animation's completion callback, so each step starts the next
            // after timeAni. The height animation has empty callbacks, so only one chain runs.
            // Target sizes are taken from the icon's current rect when each step starts.
            UIAnimation.WidthTo(icon, icon.GetCurrentRect.width * (iconGrow ? scaleIconLow : 1 / scaleIconLow), timeAni, 0, 0, () => { }, Switch);
            UIAnimation.HeightTo(icon, icon.GetCurrentRect.height * (iconGrow ? scaleIconLow : 1 / scaleIconLow), timeAni, 0, 0, () => { }, () => { });
            iconGrow = !iconGrow;
            iconTimes++;
        }
        else
        {
            iconStart = false;
        }
    }
}
