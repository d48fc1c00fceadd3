/*
 * Shows a panel with the level score and teslars on a background texture, placed at an offset from
 * a chosen screen corner. Create(offset, z, alignLeft, alignTop) stores the placement and then
 * builds: it loads the texture, makes a plane, derives the label rects from the plane's rect, and
 * parents two Text3D labels to it. While the create flag is set, Update rewrites both labels from
 * Level.instance every frame. The Animate methods pulse a label's scale and fade it in, and
 * DestroyElements removes the plane and unloads the texture.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoneyInfo : MenuParentNew, ITextureLoadable
{
	/// <summary>
	/// Assigned in Awake, so the most recently awoken instance wins.
	/// </summary>
	public static MoneyInfo instance;
    private Vector2 offset;
    private float z;
    /// <summary>
    /// scaleFrom multiplies the label scale at pulse peaks; scaleTime is the length of the pulse
    /// and fade.
    /// </summary>
    private float scaleFrom = 2, scaleTime = 1f;
    private Rect scoreRect, sRect, tRect, teslarRect;

    private Texture2D moneyTex;

    private bool alignLeft, alignTop;
    private GUIPlaneController moneyInfo;
    public Text3D scoreText, teslarsText;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// The stored placement is only used when a build happens; if the panel is already created, the
    /// new values wait until the next rebuild.
    /// </summary>
    public void Create(Vector2 offset, float z, bool alignLeft, bool alignTop)
    {
        this.offset = offset;
        this.z = z;
        this.alignTop = alignTop;
        this.alignLeft = alignLeft;
        Create();
    }

    public Vector2 Position
    {
        get
        {
            // Returns Vector2.zero before creation, because moneyInfo does not exist yet.
            if (create)
                return new Vector2(moneyInfo.GetCurrentRect.x, moneyInfo.GetCurrentRect.y);
            return Vector2.zero;
        }
    }

    public override void Create()
    {
        if (!create)
        {
            LoadResources();

            // Width takes both the x scale and WidthPercent, but height takes only the y scale.
            float _width = moneyTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
            float _height = moneyTex.height * TextureSelector.ScaleTextureSize.y;
            // Offset plus half the size is measured from the left or top edge, or mirrored from
            // the right or bottom edge; for example, width 200, offset.x 10, right-aligned on a
            // 1000-wide screen gives x = 1000 - 110 = 890.
            moneyInfo = GUIPlaneController.Create(new Rect(alignLeft ? (offset.x + _width * 0.5f) : (Screen.width - (offset.x + _width * 0.5f)),
                alignTop ? (offset.y + _height * 0.5f) : (Screen.height - (offset.y + _height * 0.5f)),
                _width, _height), moneyTex, true);
            moneyInfo.Transform3D.parent = transform;
            moneyInfo.Z = z;

            // sRect (top row) and tRect (middle row) each span 20% of the plane width, starting
            // 45% of the width left of its x; the value rects follow, so each row is 85% of the
            // width.
            sRect = new Rect(moneyInfo.GetCurrentRect.x - moneyInfo.GetCurrentRect.width * 0.45f, moneyInfo.GetCurrentRect.y - moneyInfo.Height * 0.45f, moneyInfo.GetCurrentRect.width * 0.2f, _height * 0.4f);
            tRect = new Rect(moneyInfo.GetCurrentRect.x - moneyInfo.GetCurrentRect.width * 0.45f, moneyInfo.GetCurrentRect.y, moneyInfo.GetCurrentRect.width * 0.2f, _height * 0.35f);
            scoreRect = new Rect(sRect.x + sRect.width, sRect.y, moneyInfo.GetCurrentRect.width * 0.85f - sRect.width, sRect.height);
            teslarRect = new Rect(tRect.x + tRect.width, tRect.y, moneyInfo.GetCurrentRect.width * 0.85f - tRect.width, tRect.height);

            // The rects are built top-left style, so they are converted before text creation.
            scoreText = Text3D.CreateText(UICamera.TopLeftRectToCenterRect(scoreRect), GUIMain.GetFormatValue(Level.instance.levelScore),
                LocalFont, FontStyle.Normal, CurrentDeviceScreenFontSize);
            scoreText.Transform3D.parent = moneyInfo.Transform3D;

            teslarsText = Text3D.CreateText(UICamera.TopLeftRectToCenterRect(teslarRect), GUIMain.GetFormatValue(Level.instance.levelTeslars),
                LocalFont, FontStyle.Normal, CurrentDeviceScreenFontSize);
            teslarsText.Transform3D.parent = moneyInfo.Transform3D;

            // The flag is set only after the build, and enabling the component starts Update.
            create = true;
            enabled = true;
        }
    }

    public override void DestroyElements()
    {
        if (create)
        {
            moneyInfo.Remove();
            UnLoadResources();

            create = false;
            enabled = false;
        }
    }

    public void AnimateTeslars()
    {
        if (create)
        {
            var tI = teslarsText.Transform3D.localScale;
            float curTime = 0;

            teslarsText.Visible = true;

            // Builds one curve per axis, keyed peak, base, peak, base; for example, base 1 and
            // scaleFrom 2 give 2, 1, 2, 1 at 0, 0.33, 0.67 and 1 second, which is two pulses.
            var scaleCurves = new AnimationCurve[3];
            for (int i = 0; i < scaleCurves.Length; i++)
            {
                scaleCurves[i] = new AnimationCurve();

                scaleCurves[i].AddKey(0, tI[i] * scaleFrom);
                scaleCurves[i].AddKey(scaleTime * 0.33f, tI[i]);
                scaleCurves[i].AddKey(scaleTime * 0.67f, tI[i] * scaleFrom);
                scaleCurves[i].AddKey(scaleTime, tI[i]);
            }

            UIAnimation.AlphaFromTo(teslarsText, 0, 1, scaleTime);

            // The first callback enlarges the label, the second restores the captured scale, and
            // the third samples the curves at curTime and then advances it by the frame delta. The
            // create checks skip labels destroyed mid-animation.
            UIAnimation.NewUpdate(this, () =>
            {
                teslarsText.Transform3D.localScale *= scaleFrom;
            }, () =>
            {
                if (create)
                    teslarsText.Transform3D.localScale = tI;
            }, () =>
            {
                if (create)
                {
                    teslarsText.Transform3D.localScale = new Vector3(scaleCurves[0].Evaluate(curTime), scaleCurves[1].Evaluate(curTime), scaleCurves[2].Evaluate(curTime));
                    curTime += ThreadAnimationMain.LastDeltaTime;
                }
            }, scaleTime);
        }
    }

    /// <summary>
    /// Same two-pulse animation as AnimateTeslars, applied to scoreText.
    /// </summary>
    public void AnimateScore()
    {
        if (create)
        {
            var tI = scoreText.Transform3D.localScale;
            float curTime = 0;

            scoreText.Visible = true;

            var scaleCurves = new AnimationCurve[3];
            for (int i = 0; i < scaleCurves.Length; i++)
            {
                scaleCurves[i] = new AnimationCurve();

                scaleCurves[i].AddKey(0, tI[i] * scaleFrom);
                scaleCurves[i].AddKey(scaleTime * 0.33f, tI[i]);
                scaleCurves[i].AddKey(scaleTime * 0.67f, tI[i] * scaleFrom);
                scaleCurves[i].AddKey(scaleTime, tI[i]);
            }

            UIAnimation.AlphaFromTo(scoreText, 0, 1, scaleTime);

            UIAnimation.NewUpdate(this, () =>
            {
                scoreText.Transform3D.localScale *= scaleFrom;
            }, () =>
            {
                if (create)
                    scoreText.Transform3D.localScale = tI;
            }, () =>
            {
                if (create)
                {
                    scoreText.Transform3D.localScale = new Vector3(scaleCurves[0].Evaluate(curTime), scaleCurves[1].Evaluate(curTime), scaleCurves[2].Evaluate(curTime));
                    curTime += ThreadAnimationMain.LastDeltaTime;
                }
            }, scaleTime);
        }
    }

    public void StopAnimation()
    {
        UIAnimation.StopAllCalls(this);
    }

    void Update()
    {
        if (create)
        {
            // Values are reformatted every frame, so changes to the level totals show without
            // extra calls.
            scoreText.Text = GUIMain.GetFormatValue(Level.instance.levelScore);
            teslarsText.Text = GUIMain.GetFormatValue(Level.instance.levelTeslars);
        }
    }

    public void LoadResources()
    {
        if(!isResourceLoaded)
        {
            // The folder comes from TextureSelector, and the isResourceLoaded guard prevents
            // loading twice.
            moneyTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Common/moneyBack") as Texture2D;
            isResourceLoaded = true;
        }
    }

    public void UnLoadResources()
    {
        if (isResourceLoaded)
        {
            // The reference is cleared after unloading so a later Create reloads the texture.
            Resources.UnloadAsset(moneyTex);
            moneyTex = null;

            isResourceLoaded = false;
        }
    }

    public bool IsResourcesLoaded
    {
        get { return isResourceLoaded; }
    }
}
