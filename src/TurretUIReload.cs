/*
 * Builds a reload panel for a cannon slot and runs it as a three-state machine. The panel has a
 * background, a frame-strip reload animation and a press button. In WaitPress the background and
 * strip are hidden, the button grows and fades in, plays a sound and pulses every pulseWaitTime
 * seconds. Pressing it calls Reload, which enters Reloading, sets the slot's cannon to reload and
 * shows the strip, whose frame Bar selects. None hides everything. Load must run first, and all
 * other public methods are gated on show.
 */
using UnityEngine;


public class TurretUIReload : UIControllerParent
{
	private Texture2D turretBgTex, reloadTex;

    private Texture2D[] reloadButTex;

    private GUIPlaneController turretBg, reload;

    /// <summary>
    /// Frame count in reloadTex. It is used as 1/framesReload for the tiling, so it must be set to
    /// a nonzero value before Load.
    /// </summary>
    public int framesReload;

    private UIButtonPressAble reloadBut;

    /// <summary>
    /// The button's base size, taken from reloadButTex[0] at load; WaitPress animates from it to
    /// twice its size.
    /// </summary>
    private Vector2 startSize;

    /// <summary>
    /// Remembers whether the button may be clicked, so that Visible(true) can restore Enabled after
    /// a hide.
    /// </summary>
    private bool reloadEnabled;

    private float z = 100;

    //slot energy barrel life
    public float v = 100, vmax = 100;
    protected bool isVisible = true;

    public AudioClip[] audioClips;
    public CannonSlotScript slot;

    public bool IsVisible
    {
        get { return isVisible; }
    }
    
    private float aniTime = 0.5f, pulseWaitTime = 5;
    #region State

    private State state = State.None;

    public State CurrentState
    {
        get { return state; }
    }

    #endregion
    // Use this for initialization
    public override void Load(Rect rect)
    {
        if (!show)
        {
            turretBgTex = TurretsLogic.instance.turretBgTex;
            reloadTex = TurretsLogic.instance.reloadTex;
            reloadButTex = TurretsLogic.instance.reloadButtonTex;
            show = true;

            Rect parr;
            parentRect = parr = new Rect(rect.x, rect.y, turretBgTex.width * TextureSelector.ScaleTextureSize.x,
                turretBgTex.height * TextureSelector.ScaleTextureSize.y);
            turretBg = GUIPlaneController.Create(parentRect, turretBgTex);
            turretBg.Transform3D.parent = transform;
            turretBg.Z = UICamera.distanseUI + z;
            
            reload = GUIPlaneController.Create(parentRect, reloadTex);

            reload.Transform3D.parent = transform;
            reload.Z = turretBg.Z - 5;
            // reloadTex holds framesReload frames stacked vertically, and one is shown at a time.
            reload.Tile = new Vector2(1, 1.0f/framesReload);

            startSize = new Vector2(reloadButTex[0].width * TextureSelector.ScaleTextureSize.x,
                                            reloadButTex[0].height * TextureSelector.ScaleTextureSize.y);
            reloadBut = UIButtonPressAble.Create(
                new Rect(reload.GetCurrentRect.x, reload.GetCurrentRect.y, startSize.x, startSize.y),
                reloadButTex[0], Reload, reloadButTex[1]);
            reloadBut.Transform3D.parent = transform;
            reloadBut.Z = reload.Z - 5;
            reloadBut.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
            isVisible = true;
        }
    }

    /// <summary>
    /// idx is ignored. slot and audioClips[0] must be set in advance. The SetState call also
    /// cancels all invokes, so the CancelInvoke of PulseWait after it finds nothing left to stop.
    /// </summary>
    void Reload(int idx)
    {
        Debug.Log("Reload");
        SetState(State.Reloading);
        slot.cannonScript.state = TurretParent.State.Reload;
        CancelInvoke("PulseWait");
        SoundTW.CreateSound(audioClips[0], false, audioClips[0].length + 0.5f);
    }

    public void Bar(float val, float valMax)
    {
        if (show)
        {
            // The inherited OffSet helper maps val out of valMax to one of framesReload frames.
            reload.OffSet = new Vector2(0, OffSet(val, valMax, framesReload));
        }
    }

	void Update () {
        if (show)
        {
        }
	}

    public void Visible(bool visible)
    {
        if (show)
        {
            turretBg.Visible = visible;
            reload.Visible = visible;
            // When showing, Enabled follows reloadEnabled; when hiding, it is always false.
            reloadBut.Enabled = visible ? reloadEnabled : visible;
            reloadBut.Visible = visible;

            Debug.Log("Reload enabled =" + reloadEnabled);

            isVisible = visible;

            if (isVisible)
            {
                SetState(state);
            }

            // Stops the PulseWait loop on every call, whether showing or hiding.
            CancelInvoke();
        }
    }

    public void SetState(State st)
    {
        // An unchanged state is ignored, so entering None right after Load (state starts as None)
        // runs none of the None branch.
        if (st != state)
        {
            state = st;
            switch (state)
            {
                case State.WaitPress:
                    reload.Visible = false;
                    // Grows the button from startSize to double over aniTime and fades it in over
                    // half that time. This branch also needs audioClips[1].
                    UIAnimation.SizeFromTo(reloadBut, startSize, startSize * 2.0f, aniTime, 0, UIAnimation.GUIType.Normal, () => { }, () => { });
                    UIAnimation.AlphaFromTo(reloadBut, 0, 1, aniTime * 0.5f);


                    turretBg.Visible = false;
                    reloadBut.Visible = reloadEnabled = reloadBut.Enabled = true;

                    Debug.Log("Reload enabled =" + reloadEnabled);

                    SoundTW.CreateSound(audioClips[1], false, audioClips[1].length + 0.5f);

                    // Starts the pulse loop; PulseWait keeps rescheduling itself until a
                    // CancelInvoke stops it.
                    Invoke("PulseWait", pulseWaitTime);

                    break;

                case State.Reloading:
                    CancelInvoke();
                    turretBg.Visible = true;
                    reload.Visible = true;
                    // Resets the button to its unpressed texture so that it looks fresh on the
                    // next WaitPress.
                    reloadBut.Tex2d = reloadBut.UnpressedTex2d;
                    reloadBut.Visible = reloadEnabled = reloadBut.Enabled = false;
                    
                    
                    Debug.Log("Reload enabled =" + reloadEnabled);
                    break;

                case State.None:
                    CancelInvoke();
                    reloadBut.Visible = reloadEnabled = reloadBut.Enabled = false;
                    reload.Visible = false;
                    turretBg.Visible = false;
                    
                    Debug.Log("Reload enabled =" + reloadEnabled);
                    break;

            }
        }
    }

    /// <summary>
    /// Pulses the button from startSize to 1.25x over aniTime/2, then reschedules itself after
    /// pulseWaitTime.
    /// </summary>
    void PulseWait()
    {
        UIAnimation.SizeFromTo(reloadBut, startSize, startSize * 1.25f, aniTime * 0.5f, 0, UIAnimation.GUIType.Normal, () => { }, () => { });

        Invoke("PulseWait", pulseWaitTime);
    }

    public void SwitchVisible()
    {
        Visible(isVisible ? false : true);
    }

    public void Relocate(Vector2 pos)
    {
        if (show)
        {
            turretBg.ScreenPosition = pos;
            reload.ScreenPosition =
                pos;
            reloadBut.ScreenPosition = pos;
        }
    }

    public void EnableReload()
    {
        // Only has an effect while waiting for a press; in the other states the button's enabled
        // flag is left as SetState set it.
        if (state == State.WaitPress)
        {
            reloadEnabled = reloadBut.Enabled = true;
            Debug.Log("Reload enabled =" + reloadEnabled);
        }
    }

    public void DisableReload()
    {
        if (state == State.WaitPress)
        {
            reloadEnabled = reloadBut.Enabled = false;
            Debug.Log("Reload enabled =" + reloadEnabled);
        }
    }

    #region Nested type: State

    public enum State
    {
        WaitPress,
        Reloading,
        None
    }

    #endregion
}
