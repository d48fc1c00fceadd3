/*
 * Screen overlay for one pillbox. Load builds a back plate, an energy bar, a build icon and a top
 * icon once, all under one root object. Relocate then keeps them over the pillbox's screen point,
 * Bar sizes the energy fill to life, and Remove destroys them. While a hit is active, Update
 * raises and enlarges the whole group, which eases back afterwards. On iPhone devices the build
 * icon fades in and out in a loop until SetReady hides it.
 */
using UnityEngine;

public class PillBoxUIController : UIControllerParent
{
    GUIPlaneController back;
    GUIPlaneController energy;
    GUIPlaneController build;
    GUIPlaneController top;

    Texture2D backTex;
    Texture2D energyTex;
    Texture2D buildTex;
    Texture2D topTex;

    public PillBoxParent pillBox;
    float energyW;

    IAnimation alphaAni;

    bool alphaDown;
    GameObject parentGO;

    /// <summary>
    /// Hit animation limits: the group rises up to heightUpMaxOnPress and grows up to scaleMax,
    /// both reached within timeToMaxPress.
    /// </summary>
    float heightUpMaxOnPress;
    float currentUpPress;
    float distanceZ = 100;
    float alphaTime = 0.5f;
    bool isHit;
    float timeToMaxPress = 0.1f;
    float speedToMax;

    float scaleMax;
    /// <summary>
    /// Starts at 0; the first Update without a hit sets it to 1.
    /// </summary>
    float scaleCurrent;
    float scaleSpeed;

    /// <summary>
    /// Scaled back-plate rect from the last Relocate; Bar positions the energy fill from it.
    /// </summary>
    Rect tempRect;
    Vector2 buildSize;
    Vector2 topSize;
    Vector2 energySize;

    public override void Load(Rect rect)
    {
        // Guarded by show, so a second call while shown builds nothing.
        if (!show)
        {
            if (!AllEnemies.instance.IsResourcesLoaded)
            {
                AllEnemies.instance.LoadResources();
            }
            // All planes are parented under this object, so Remove can destroy them together.
            parentGO = new GameObject("PillboxUIControl");

            //Back
            backTex = AllEnemies.instance.pillBoxBackTex;
            energyTex = AllEnemies.instance.pillBoxEnergyTex;
            buildTex = AllEnemies.instance.pillBoxBuildTex;
            topTex = AllEnemies.instance.pillBoxBuildTopTex;

            // The plate sits one full plate height above the given point and is shifted right by
            // half its width; its size comes from the texture scaled by the device factors.
            parentRect = new Rect(rect.x + backTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent * 0.5f, rect.y - backTex.height * TextureSelector.ScaleTextureSize.y, backTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent, backTex.height * TextureSelector.ScaleTextureSize.y);

            // With a plate 20 high, the group can rise 100, and scaleMax 2 doubles its size at the
            // peak.
            heightUpMaxOnPress = parentRect.height * 5;
            scaleMax = 2;

            back = GUIPlaneController.Create(parentRect, backTex, true);
            back.Transform3D.parent = parentGO.transform;
            back.Z = UICamera.distanseUI + distanceZ;
            
            // Energy
            energyW = energyTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
            // The fill's left end starts 0.425 plate widths left of the plate position, and the
            // half-width term places the fill from that end.
            energy = GUIPlaneController.Create(new Rect(parentRect.x - parentRect.width * 0.425f + energyW * 0.5f,
                parentRect.y - parentRect.height * 0.1f,
                energyW,
                energyTex.height * TextureSelector.ScaleTextureSize.y),
                energyTex, true);

            energy.transform.parent = parentGO.transform;
            energy.Z = back.Z - 1;

            // Full-size fill dimensions, kept so Bar can scale from them.
            energySize = new Vector2(energy.GetCurrentRect.width, energy.GetCurrentRect.height);

            //Build
            build = GUIPlaneController.Create(new Rect(parentRect.x,
                parentRect.y - parentRect.height * 2,
                buildTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent,
                buildTex.height * TextureSelector.ScaleTextureSize.y),
                buildTex, true);

            // The build icon sits two plate heights above the plate, and the top icon is drawn at
            // the same position over it.
            build.transform.parent = parentGO.transform;
            build.Z = back.Z;

            if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.iPhone)
            {
                build.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
            }

            buildSize = new Vector2(build.GetCurrentRect.width, build.GetCurrentRect.height);
            
            //Top
            top = GUIPlaneController.Create(new Rect(build.GetCurrentRect.x,
                build.GetCurrentRect.y,
                topTex.width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent,
                topTex.height * TextureSelector.ScaleTextureSize.y),
                topTex, true);



            top.transform.parent = parentGO.transform;
            top.Z = build.Z - 1;
            topSize = new Vector2(top.GetCurrentRect.width, top.GetCurrentRect.height);


            // Starts the fade loop on iPhone devices only.
            SetBuild();

            currentUpPress = 0;
            // Rates that cover the full lift, and the scale change from 1 to scaleMax, in
            // timeToMaxPress: with scaleMax 2 and 0.1 s the scale changes by 10 per second.
            speedToMax = heightUpMaxOnPress / timeToMaxPress;
            scaleSpeed = (scaleMax - 1) / timeToMaxPress;
            show = true;
        }
    }

    public void Relocate(Vector2 pos)
    {

            // Rebuilt from the pillbox's screen point each frame and lifted by the current hit
            // offset; parentRect keeps the unscaled size, and tempRect applies scaleCurrent.
            parentRect = new Rect(pos.x + parentRect.width * 0.5f, pos.y - parentRect.height - currentUpPress, parentRect.width, parentRect.height);

            tempRect = new Rect(parentRect.x, parentRect.y, parentRect.width * scaleCurrent, parentRect.height * scaleCurrent);

            back.ScreenPosition = new Vector2(tempRect.x, tempRect.y);
            back.Width = tempRect.width;
            back.Height = tempRect.height;
            // Repositions the energy fill from the new tempRect.
            Bar(pillBox.life, pillBox.lifeMax);


            build.ScreenPosition = new Vector2(tempRect.x, tempRect.y - tempRect.height * 2);
            build.Width = buildSize.x * scaleCurrent;
            build.Height = buildSize.y * scaleCurrent;


            top.ScreenPosition = new Vector2(build.GetCurrentRect.x, build.GetCurrentRect.y);
            top.Width = topSize.x * scaleCurrent;
            top.Height = topSize.y * scaleCurrent;
        }

    public void SetBuild()
    {
        if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.iPhone)
        {
            AnimationGo();
        }
    }

    void AnimationGo()
    {
        // Each fade's completion callback calls this again with the direction flipped, so the icon
        // pulses until the pillbox is no longer alive.
        if(pillBox.IsLive)
        {
            if(alphaDown)
            {
                alphaAni = UIAnimation.AlphaFromTo(build,1,0,alphaTime,()=>{},AnimationGo);
            }
            else
            {
                alphaAni = UIAnimation.AlphaFromTo(build, 0, 1, alphaTime, () => { }, AnimationGo);
            }

            alphaDown = !alphaDown;
        }
    }

    public void Hit()
    {
       
            // A new hit restarts the 0.1 s window instead of stacking timers.
            CancelInvoke("StopHit");

            isHit = true;
            Invoke("StopHit", 0.1f);
        
    }

    void StopHit()
    {
        isHit = false;
    }

    void Update()
    {
        // While hit, lift and scale grow each frame and snap to their maxima once the lift reaches
        // its limit; otherwise they shrink and snap back to 0 and 1. A value may overshoot by one
        // frame's step before the snap on the next frame.
        if (isHit)
        {
            if (currentUpPress < heightUpMaxOnPress)
            {
                currentUpPress += speedToMax * XTime.DeltaTime;
                scaleCurrent += scaleSpeed * XTime.DeltaTime;
            }
            else
            {
                currentUpPress = heightUpMaxOnPress;
                scaleCurrent = scaleMax;
            }

        }
        else
        {
            if (currentUpPress > 0)
            {
                currentUpPress -= speedToMax * XTime.DeltaTime;
                scaleCurrent -= scaleSpeed * XTime.DeltaTime;
            }
            else
            {
                currentUpPress = 0;
                scaleCurrent = 1;

            }

        }

    }

    public void SetReady()
    {
        // Stops the fade loop, then hides both build icons.
        if(alphaAni != null)
        {
            ThreadAnimationMain.RemoveIAnimation(alphaAni);
        }

        build.Visible = top.Visible = false;
    }
    
    public void Bar(float v, float vMax)
    {
        // Ignores calls before Load and when vMax is zero or negative, which also avoids dividing
        // by zero. The fraction is clamped to 0..1: life 30 of 120 gives a fill a quarter of full
        // width, times the hit scale.
        if (show && vMax > 0)
        {
            float per = v / vMax;
            per = per > 1 ? 1 : per < 0 ? 0 : per;
            energy.Width = energySize.x * per * scaleCurrent;
            energy.Height = energySize.y * scaleCurrent;
            energy.ScreenPosition = new Vector2(tempRect.x - tempRect.width * 0.425f + energy.Width * 0.5f, tempRect.y - tempRect.height * 0.1f);
            // The tiling follows the same fraction as the width.
            energy.Tile = new Vector2(per, 1);

        }
    }

    public void Remove()
    {
        // Resets show so a later Load builds the planes again.
        if (show)
        {
                back.Remove();
                energy.Remove();
                build.Remove();
                top.Remove();
                Destroy(parentGO);
                show = false;
        }

    }
}
