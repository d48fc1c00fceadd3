/*
 * Builds and drives a turret status panel from textures held by TurretsLogic.instance: a
 * background plane, a life bar drawn as a left cap, a stretched centre and a right cap over a
 * translucent backing, an energy bar that scrolls through frames of one texture, and a button over
 * the background that shows the slot's cannon range. Load must run first: it sets show, and BarHP,
 * BarEnergy, Visibile and Relocate do nothing until then. SetSlot must be called before the button
 * is pressed, because ShowRange reads the slot.
 */
using UnityEngine;

public class TurretUIController : UIControllerParent
{
    private Texture2D turretUIBgTex, lifeBgTex, lifeGradientTex, leftMaskTex, rightMaskTex, energyBgTex, energyTex;

    private CannonSlotScript slot;

    private GUIPlaneController turretBg, lifeBg, lifeCenter, energyBgPlane, energyPlane;

    private UIPlaneMask lifeLeft, lifeRight;

    private UIButtonMy showRangeBut;

    /// <summary>
    /// Number of frames stacked vertically in the energy texture. Load tiles the texture by
    /// 1/stolbs, so it must be nonzero and set before Load. A later change only affects the offsets
    /// BarEnergy computes, not the tiling.
    /// </summary>
    public int stolbs = 10;

    /// <summary>
    /// Depth added to UICamera.distanseUI for the background; each overlay gets a Z 5 below the
    /// plane it sits on.
    /// </summary>
    private float z = 100;

    //life
    public float life, lifeMax;

    //slot energy regen
    public float energy, energyMax;

    protected bool isVisible = true;

    public bool IsVisible
    {
        get{return isVisible;}
    }

    public void SetSlot(CannonSlotScript sl)
    {
        slot = sl;
    }
    
    public override void Load(Rect rect)
    {
        // Guards against building the planes twice; a second Load call is ignored.
        if (!show)
        {
            turretUIBgTex = TurretsLogic.instance.turretUIBgTex;
            lifeBgTex = TurretsLogic.instance.lifeBgTex;
            lifeGradientTex = TurretsLogic.instance.lifeGradientTex;
            leftMaskTex = TurretsLogic.instance.leftMaskTex;
            rightMaskTex = TurretsLogic.instance.rightMaskTex;
            energyBgTex = TurretsLogic.instance.energyBgTex;
            energyTex = TurretsLogic.instance.energyTex;
            show = true;

            Rect parr;
            // Panel size is the background texture size times ScaleTextureSize, and every other
            // rect below is derived from parr.
            parentRect = parr = new Rect(rect.x, rect.y, turretUIBgTex.width * TextureSelector.ScaleTextureSize.x,
                turretUIBgTex.height * TextureSelector.ScaleTextureSize.y);

            turretBg = GUIPlaneController.Create(parr, turretUIBgTex);
            turretBg.Transform3D.parent = transform;
            turretBg.Z = UICamera.distanseUI + z;

            // For a 670x280 panel the life backing is 570x100, set 16.75 right of the panel x and
            // 84 below its y.
            lifeBg = GUIPlaneController.Create(
                new Rect(parr.x + parr.width * 25.0f / 1000,
                         parr.y -
                         parr.height * 3.0f / 10.0f,
                         parr.width * 57 / 67f, parr.height * 10 / 28f),
                lifeBgTex);
            lifeBg.Transform3D.parent = transform;
            lifeBg.Z = turretBg.Z - 5;

            lifeBg.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
            lifeBg.Alpha = 0.25f;

            // Cap width is 4/57 of the backing width, so 40 for a 570-wide backing, with 60% of
            // its height.
            lifeLeft = UIPlaneMask.Create(new Rect(lifeBg.ScreenPosition.x - lifeBg.Width * 0.5f * 17.0f/19.0f, lifeBg.ScreenPosition.y, 
                4.0f/57.0f * lifeBg.Width, lifeBg.Height * 0.6f), 
                                      lifeGradientTex, leftMaskTex);
            // The gradient texture is split by tile and offset: the left cap uses its first
            // quarter, the centre the middle half, and the right cap the last quarter.
            lifeLeft.Tile = new Vector2(0.25f, 1);
            lifeLeft.OffSet = new Vector2(0, 0);
            lifeLeft.Z = lifeBg.Z - 5;
            lifeLeft.Transform3D.parent = transform;

            // The right cap and the centre get their real rects from the BarHP call at the end of
            // Load.
            lifeRight = UIPlaneMask.Create(new Rect(10, 10, 10, 10), lifeGradientTex, rightMaskTex);
            lifeRight.Tile = new Vector2(0.25f, 1);
            lifeRight.OffSet = new Vector2(0.75f, 0);
            lifeRight.Z = lifeBg.Z - 5;
            lifeRight.Transform3D.parent = transform;


            lifeCenter = GUIPlaneController.Create(new Rect(0, 0, 0, 0), lifeGradientTex);
            lifeCenter.Tile = new Vector2(0.5f, 1);
            lifeCenter.OffSet = new Vector2(0.25f, 0);
            lifeCenter.Z = lifeBg.Z - 5;
            lifeCenter.Transform3D.parent = transform;

            // The size ratio to turretUIBgTex cancels out, so this plane ends up at energyBgTex
            // size times ScaleTextureSize.
            energyBgPlane = GUIPlaneController.Create(
                new Rect(parentRect.x - parentRect.width * 40.0f/1000.0f, 
                         parentRect.y - parentRect.height * 20.0f/1000.0f,
                         parentRect.width * (energyBgTex.width / (float)turretUIBgTex.width),
                         parentRect.height * (energyBgTex.height / (float)turretUIBgTex.height)), energyBgTex);

            energyBgPlane.Z = turretBg.Z - 5;
            energyBgPlane.Transform3D.parent = transform;

            energyBgPlane.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
            energyBgPlane.Alpha = 0.25f;

            energyPlane = GUIPlaneController.Create(energyBgPlane.ScreenRect, energyTex);
            energyPlane.Z = energyBgPlane.Z - 5;
            energyPlane.Transform3D.parent = transform;

            // Shows one frame of stolbs at a time; BarEnergy picks the frame by its vertical
            // offset.
            energyPlane.Tile = new Vector2(1, 1.0f/stolbs);

            // Has the same rect as the background and no texture, and stays hidden, so it acts as
            // an unseen click area; Visibile toggles only its Enabled flag.
            showRangeBut = UIButtonMy.Create(parr, null, ShowRange);
            showRangeBut.Transform3D.parent = transform;
            showRangeBut.Z = turretBg.Z;
            showRangeBut.Visible = false;;

            // Sets both bars to full, which also places lifeRight and lifeCenter.
            BarHP(100, 100);
            BarEnergy(100, 100);
            isVisible = true;
        }
    }


    /// <summary>
    /// idx is ignored; it passes the slot's current cannon range to the slot.
    /// </summary>
    void ShowRange(int idx)
    {
        slot.SetRange(slot.cannonScript.range);
    }

    public void BarHP(float life, float lifeMax)
    {
        if (show)
        {
            this.life = life;
            this.lifeMax = lifeMax;

            // With ratio r = life/lifeMax, at r = 1 the right cap sits at +W/2*17/19 from the
            // backing x, mirroring the left cap. It moves left by (1-r) of the backing width less
            // one cap, scaled by 17/19. A lifeMax of 0 makes the rects NaN or infinite, since
            // float division does not throw.
            lifeRight.ScreenRect = new Rect(lifeBg.ScreenPosition.x - (1 - life/lifeMax) * (lifeBg.Width - lifeLeft.Width) * (17.0f/19.0f) + lifeBg.Width * 0.5f * (17.0f/19.0f),
                                                lifeBg.ScreenPosition.y, 4.0f/57.0f * lifeBg.Width, lifeBg.Height * 0.6f);

            // The centre width is (W - 2 caps)*55/57*r. Its x moves left by half the width it
            // loses, so at r = 0.5 the width halves and x shifts by a quarter of the full width.
            lifeCenter.ScreenRect = new Rect(lifeBg.ScreenPosition.x - (1 - life/lifeMax) * (lifeBg.Width - 2.0f * lifeLeft.Width) * (55.0f/57.0f) * 0.5f,
                                              lifeBg.ScreenPosition.y, 
                                              (lifeBg.Width - 2.0f * lifeLeft.Width) * (55.0f/57.0f) * (life / lifeMax), lifeBg.Height * 0.6f);
        }
    }


    public void BarEnergy(float energy, float energyMax)
    {
        if (show)
        {
            // The inherited OffSet helper turns the value into a frame offset for stolbs frames,
            // and 0.01 is added to it.
            energyPlane.OffSet = new Vector2(0, OffSet(energy, energyMax, stolbs) + 0.01f);
        }
    }

    public void Visibile(bool visible)
    {
        if (show)
        {
            lifeBg.Visible = visible;
            turretBg.Visible = visible;
            lifeCenter.Visible = visible;
            energyBgPlane.Visible = visible;
            energyPlane.Visible = visible;
            lifeLeft.Visible = visible;
            lifeRight.Visible = visible;   
            showRangeBut.Enabled = visible;

            isVisible = visible;
        }
    }

    public void SwitchVisible()
    {
        Visibile(isVisible ? false : true);
    }

    public void Relocate(Vector2 pos)
    {
        if (show)
        {
            turretBg.ScreenPosition =  pos;
            // Moves only these planes; lifeRight and lifeCenter take their positions from lifeBg
            // when BarHP next runs.
            lifeBg.ScreenPosition = new Vector2(pos.x + parentRect.width * 25.0f / 1000,
                                         pos.y - parentRect.height * 3.0f / 10.0f);
            lifeLeft.ScreenPosition = new Vector2(lifeBg.ScreenPosition.x - lifeBg.Width * 0.5f * 17.0f/19.0f,
                                                  lifeBg.ScreenPosition.y);
            energyBgPlane.ScreenPosition =
                new Vector2(pos.x - parentRect.width * 40.0f / 1000.0f, 
                            pos.y - parentRect.height * 20.0f / 1000.0f);
            energyPlane.ScreenPosition = energyBgPlane.ScreenPosition;
            showRangeBut.ScreenPosition = pos;
        }
    }
}
