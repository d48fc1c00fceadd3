/*
 * Shows two kinds of on-screen overlays: sliding text notifications and progress bars tied to
 * IProgressAble sources. MessagePlaneMain is a scene singleton set in Awake, and Init must then
 * run once to size the planes from the popup texture and the screen; the static entry points check
 * IsInit before touching the lists. AddNotification builds a MessagePlane, which registers itself
 * in messages and starts its own slide animation, and its removal path unregisters it again.
 * AddProgress maps each source to one ProgressPlane, UpdateProgress pushes the source's Value and
 * ValueMax into it, and RemoveProgress or ClearProgresses tear the planes down.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessagePlaneMain : MonoBehaviour, IProgressMaker
{    
    /// <summary>
    /// Indexes progressBarsTex: AddProgress casts the source's ProgressType to int, so Green uses
    /// entry 0, Orange 1 and Blue 2, and the array needs at least three textures.
    /// </summary>
    public enum ProgressType
    {
        Green,
        Orange,
        Blue
    }

    /// <summary>
    /// Multiplier applied to every notification and progress size when TextureSelector.IsWideScreen
    /// is set, both here and in ProgressPlane.
    /// </summary>
    public const float wideScreenScale = 2.0f;
    /// <summary>
    /// Assigned in Awake; every static member dereferences it, so none of them may run before this
    /// component has woken.
    /// </summary>
    public static MessagePlaneMain instanse = null;

    #region current variables
    /// <summary>
    /// Filled by the MessagePlane constructor itself and emptied through RemoveNotification;
    /// AddNotification treats an empty list as the signal to restart row numbering at zero.
    /// </summary>
    public List<MessagePlane> messages;
    /// <summary>
    /// Holds one plane per source; AddProgress ignores a source that is already present.
    /// </summary>
    public Dictionary<IProgressAble, ProgressPlane> progresses;
    #endregion

    #region settings variables

    public Texture2D backgroundPopupTex;
    public Texture2D backgroundProgressTex;
    public Texture2D backProgressValTex;
    public Texture2D levelUIControllerBarTex;
    public Texture2D[] progressBarsTex;

    public float fromX;
    public float heightPlane;
    public float widthPlane;
    
    /// <summary>
    /// Y of the first row's centre; Init adds half a plane height to the value passed in.
    /// </summary>
    public float heightBegin;
    private bool init = false;

    private int indexNots = 0;
    private int indexProgress = 0;

    /// <summary>
    /// Z offsets added to UICamera.distanseUI for notification and progress backgrounds; their
    /// child controllers sit one unit lower.
    /// </summary>
    public float distanseMessages = -50;
    public float distanseProgress = 200;

    public int fontSize = 26;
    public int fontSizeWideScreen = 80;

    public static int CurrentFontSize
    {
        get 
        {
			return TextureSelector.IsWideScreen ? instanse.fontSizeWideScreen : instanse.fontSize;
        }
    }

    #endregion

    #region properties

    /// <summary>
    /// Dereferences instanse, so it throws NullReferenceException if read before Awake has run.
    /// </summary>
    public static bool IsInit
    {
        get { return instanse.init; }
    }

    public int IndexNots
    {
        get { return indexNots; }
        set { indexNots = value; }
    }

    public int IndexProgress
    {
        get { return indexProgress; }
        set { indexProgress = value; }
    }


    #endregion

    #region main 

    void Awake()
    {
        instanse = this;
    }

    /// <summary>
    /// Only the first call has any effect; later calls keep the sizes and lists from the first.
    /// Sizes scale the popup texture from a 1024x768 reference to the current screen: a
    /// 64-pixel-high texture on a 1536-high screen gives heightPlane 128, doubled again on wide
    /// screens.
    /// </summary>
    public void Init(float heightBegin)
    {
        if (!init)
        {
            heightPlane = backgroundPopupTex.height / 768.0f * (float)Screen.height * (TextureSelector.IsWideScreen ? wideScreenScale : 1);
            widthPlane = backgroundPopupTex.width / 1024.0f * Screen.width * TextureSelector.WidthPercent * (TextureSelector.IsWideScreen ? wideScreenScale : 1);
            // Rects are centred, so this puts a new notification's left edge exactly at the right
            // screen edge, fully off-screen.
            fromX = Screen.width + widthPlane * 0.5f;
            this.heightBegin = heightBegin + heightPlane * 0.5f;

            messages = new List<MessagePlane>();
            progresses = new Dictionary<IProgressAble, ProgressPlane>();
            init = true;
        }
    }

    #endregion

    #region static methods

    /// <summary>
    /// The source must already be registered through AddProgress; the Dictionary indexer throws
    /// KeyNotFoundException otherwise.
    /// </summary>
    public static void SetVisible(IProgressAble progress, bool vis)
    {
        instanse.progresses[progress].Visible(vis);
    }


    #region notifications

    public static MessagePlane AddNotification(string message)
    {
        return AddNotification(message, null);
    }

    public static MessagePlane AddNotification(string message, Texture2D iconTex)
    {
        // Returns null when not initialised or when OptionsMenuTW disallows messages, so callers
        // must handle a null result.
        if (IsInit && OptionsMenuTW.IsMessageAllowed)
        {
            if (instanse.messages.Count == 0)
            {
                instanse.IndexNots = 0;
            }
            // Row Y is heightBegin plus the row index times the plane height; the final 2f is the
            // duration handed to the plane's slide animation.
            MessagePlane plane = new MessagePlane(new Rect(instanse.fromX, instanse.IndexNots * instanse.heightPlane + instanse.heightBegin, instanse.widthPlane, instanse.heightPlane), message, instanse.backgroundPopupTex, iconTex, 2f);
            // Wraps the row index at the number of rows fitting in 70% of the screen: with
            // Screen.height 768 and heightPlane 64, 537.6 / 64 truncates to 8, so rows cycle 0 to
            // 7. This needs heightPlane no larger than 70% of the screen height, otherwise the
            // modulus is zero.
            instanse.IndexNots = (instanse.IndexNots + 1) % (int)(Screen.height * 0.7f / instanse.heightPlane);
            return plane;
        }
        return null;
    }

    public static void RemoveNotification(MessagePlane self)
    {
        // Guarded by the same two checks as AddNotification.
        if (IsInit && OptionsMenuTW.IsMessageAllowed)
        {
            instanse.messages.Remove(self);
        }
    }

    #endregion


    #region progress

    public static void AddProgress(IProgressAble iprogress)
    {
        AddProgress(iprogress, null);
    }

    public static void AddProgress(IProgressAble iprogress, Texture2D iconTex2D)
    {
        // Duplicate registrations are ignored, leaving the existing plane and its slot untouched.
        if (IsInit && !instanse.progresses.ContainsKey(iprogress))
        {
            if (instanse.progresses.Count == 0)
            {
                instanse.IndexProgress = 0;
            }
            ProgressPlane plane = new ProgressPlane(instanse.backgroundProgressTex, 
                                                    instanse.backProgressValTex, 
                                                    instanse.progressBarsTex[(int)(iprogress.ProgressType)],
                                                    iconTex2D,
                                                    instanse.heightBegin + instanse.IndexProgress * instanse.backgroundProgressTex.height / 768.0f * (float)Screen.height * (TextureSelector.IsWideScreen ? wideScreenScale : 1),
                                                    0);
            instanse.progresses[iprogress] = plane;
            // Slots wrap after seven, so the eighth bar added reuses the first slot's Y.
            instanse.indexProgress = (instanse.IndexProgress + 1) % 7;

        }
    }

    public static void RemoveProgress(IProgressAble iprogress)
    {
        if (IsInit && instanse.progresses.ContainsKey(iprogress))
        {
            // The plane's four controllers are removed before the mapping is dropped.
            instanse.progresses[iprogress].RemoveSelf();
            instanse.progresses.Remove(iprogress);
        }
    }

    /// <summary>
    /// Instance method, but it reads the singleton; unknown sources and calls before Init are
    /// ignored.
    /// </summary>
    public void UpdateProgress(IProgressAble iprogress)
    {
        if (IsInit && instanse.progresses.ContainsKey(iprogress))
        {
            instanse.progresses[iprogress].SetVal(iprogress.Value, iprogress.ValueMax);
        }
    }

    public static void UpdateProgressMain(IProgressAble iprogress)
    {
        if (IsInit)
        {
            instanse.UpdateProgress(iprogress);
        }
    }

    public static void ClearProgresses()
    {
        if (IsInit)
        {
            // Only the planes are touched inside the loop and the dictionary is cleared after it;
            // the next AddProgress restarts at slot 0 because the count is then zero.
            foreach (var key in instanse.progresses.Keys)
            {
                instanse.progresses[key].RemoveSelf();
            }
            instanse.progresses.Clear();
        }
    }

    #endregion

    #endregion
}

/// <summary>
/// One notification: a background plane parented to the singleton, an optional icon and a Text3D,
/// moved by UIAnimation.
/// </summary>
public class MessagePlane
{
    protected Texture2D bg;
    protected Texture2D icon;
    protected string info;

    /// <summary>
    /// Never null after construction: an icon plane is created even without a texture, only hidden.
    /// </summary>
    public GUIPlaneController Icon
    {
        get
        {
            return iconPlane;
        }
    }

    private Text3D text;
    private GUIPlaneController plane;
    private GUIPlaneController iconPlane;

    /// <summary>
    /// t is the animation duration. The constructor appends this to
    /// MessagePlaneMain.instanse.messages, so Init must have run first.
    /// </summary>
    public MessagePlane(Rect rect, string message, Texture2D backGround, Texture2D iconTex, float t)
    {
        info = message;
        bg = backGround;
        icon = iconTex;
        {
            plane = GUIPlaneController.Create(rect, bg, true);
            plane.Transform3D.parent = MessagePlaneMain.instanse.transform;
            plane.Z = UICamera.distanseUI + MessagePlaneMain.instanse.distanseMessages;
        }
        {
            bool isEmptyIcon = icon == null;
            // The icon sits 30% of the width left of centre and fills 70% of the height with its
            // aspect kept: a 32x64 icon in a 100-high plane becomes 35x70. With no texture it is
            // created at zero size.
            iconPlane = GUIPlaneController.Create(new Rect(rect.x - rect.width * 0.3f,
                                                            rect.y,
                                                            !isEmptyIcon ? rect.height * 0.7f / icon.height * icon.width : 0,
                                                            !isEmptyIcon ? rect.height * 0.7f : 0),
                                                            icon, true);
            iconPlane.Transform3D.parent = plane.Transform3D;
            iconPlane.Z = plane.Z  - 1;

            if (isEmptyIcon)
            {
                iconPlane.Visible = false;
            }
        }
        MessagePlaneMain.instanse.messages.Add(this);


        // Text starts just past the icon when one is shown, otherwise 42.5% of the width left of
        // centre; with an icon its width is twice the plane's minus 1.1 icon widths.
        text = Text3D.CreateText(new Rect(iconPlane.Visible ?iconPlane.GetCurrentRect.x + iconPlane.GetCurrentRect.width * 0.55f : rect.x - rect.width * 0.425f,
                                        plane.GetCurrentRect.y,
                                        iconPlane.Visible ? plane.GetCurrentRect.width * 2 - iconPlane.GetCurrentRect.width * 1.1f : plane.GetCurrentRect.width,
                                        plane.GetCurrentRect.height), 
                                info,
                                MessagePlaneMain.CurrentFontSize);

        text.Transform3D.parent = plane.Transform3D;
        text.Z = plane.Z - 1;
        text.Alignment = TextAlignment.Left;
        text.Anchor = TextAnchor.MiddleLeft;

        // Slides the plane left by 95% of its width over t seconds; RemoveSelf is handed to the
        // animation as a callback.
        UIAnimation.ScreenPositionTo(plane, new Vector2(plane.ScreenPosition.x - plane.Width * (TextureSelector.IsWideScreen ? 0.95f: 0.95f), plane.ScreenPosition.y), t, 0, UIAnimation.GUIType.Normal, ()=>{ }, RemoveSelf);
	}

    /// <summary>
    /// Removes the icon and background controllers, then drops this from the list through
    /// RemoveNotification.
    /// </summary>
    private void RemoveSelf()
    {
        iconPlane.Remove();
        plane.Remove();
        MessagePlaneMain.RemoveNotification(this);
    }
}

/// <summary>
/// Progress row: background, optional icon, a track and a tiled bar whose texture offset selects
/// one of ten frames.
/// </summary>
public class ProgressPlane
{
    protected Texture2D bgTex;
    protected Texture2D iconTex;
    protected Texture2D bgProgressTex;
    protected Texture2D progressBarTex;

    private GUIPlaneController back;
    private GUIPlaneController icon;
    private GUIPlaneController bgProgress;
    private GUIPlaneController progressBar;

    /// <summary>
    /// height is the centre Y of the row; idx is not read.
    /// </summary>
    public ProgressPlane(Texture2D bgTex, Texture2D bgProgressTex, Texture2D bar, Texture2D iconTex, float height, int idx)
    {
        this.bgTex = bgTex;
        this.iconTex = iconTex;
        this.bgProgressTex = bgProgressTex;
        progressBarTex = bar;
        // X equals half the background's own width, which puts its left edge at the screen's left
        // edge; sizes use the same 1024x768 scaling as MessagePlaneMain.Init.
        back = GUIPlaneController.Create(new Rect(bgTex.width / 1024.0f * Screen.width * 0.5f * TextureSelector.WidthPercent * (TextureSelector.IsWideScreen ? MessagePlaneMain.wideScreenScale : 1),
                                        height,
                                        bgTex.width / 1024.0f * Screen.width * TextureSelector.WidthPercent * (TextureSelector.IsWideScreen ? MessagePlaneMain.wideScreenScale : 1),
                                        bgTex.height / 768.0f * (float)Screen.height * (TextureSelector.IsWideScreen ? MessagePlaneMain.wideScreenScale : 1)), bgTex, true);
        back.Transform3D.parent = MessagePlaneMain.instanse.transform;
        back.Z = UICamera.distanseUI + MessagePlaneMain.instanse.distanseProgress;

        bool isEmptyIcon = iconTex == null;
        // The icon uses 80% of the background height; its width follows the texture's aspect, or
        // is zero with no texture, in which case it is hidden below.
        icon = GUIPlaneController.Create(new Rect(back.GetCurrentRect.x - back.GetCurrentRect.width * 0.35f,
                                                    back.ScreenPosition.y,
                                                    !isEmptyIcon ? back.Height * 0.8f / iconTex.height * iconTex.width : 0,
                                                    back.Height * 0.8f), iconTex, true);
        icon.Transform3D.parent = back.Transform3D;
        icon.Z = back.Z - 1;

        if (isEmptyIcon)
        {
            icon.Visible = false;
        }


        // The track starts 10% of the background width right of its centre.
        bgProgress = GUIPlaneController.Create(new Rect(back.GetCurrentRect.x + back.GetCurrentRect.width * 0.1f,
                                            back.ScreenPosition.y,
                                            bgProgressTex.width / 1024.0f * (float)Screen.width * TextureSelector.WidthPercent * (TextureSelector.IsWideScreen ? MessagePlaneMain.wideScreenScale : 1),
                                            bgProgressTex.height / 768.0f * (float)Screen.height * (TextureSelector.IsWideScreen ? MessagePlaneMain.wideScreenScale : 1)),
                                            bgProgressTex, true);
        bgProgress.Transform3D.parent = back.Transform3D;
        bgProgress.Z = back.Z - 1;


        // The bar shares the track's rect and sits one Z step past it.
        progressBar = GUIPlaneController.Create(bgProgress.GetCurrentRect, progressBarTex, true);
        progressBar.Transform3D.parent = back.Transform3D;
        progressBar.Z = bgProgress.Z - 1;

        // Shows one tenth of the bar texture vertically, so the texture holds ten stacked frames
        // chosen by SetVal.
        progressBar.Tile = new Vector2(1, 0.1f);

        // Starts full: GetOffSet(1, 1, 10) returns 0.9.
        SetVal(1, 1);
    }

    public void SetVal(float val, float max)
    {
        progressBar.OffSet = new Vector2(0, GetOffSet(val, max, 10));
    }

    /// <summary>
    /// Maps a value to a vertical texture offset in steps of 1 / frames. A zero max or a
    /// non-positive value gives -1, and a value at or above max gives 1 - 1/frames. Otherwise, for
    /// v 45 and vMax 100 with 10 frames, val is 4.5, truncated to 4, and the result is (4 - 1) / 10
    /// = 0.3.
    /// </summary>
    private float GetOffSet(float v, float vMax, float frames)
    {
        if (vMax == 0)
        {
            return -1;
        }
        if (v >= vMax)
        {
            return 1-1/frames;
        }
        if (v <= 0)
        {
            return -1;
        }
        float val = v / vMax * frames;
        return ((int)(val) - 1) * 1 / frames;
    }

    public void RemoveSelf()
    {
        icon.Remove();
        bgProgress.Remove();
        progressBar.Remove();
        back.Remove();
    }

    /// <summary>
    /// Shows or hides all four controllers together.
    /// </summary>
    public void Visible(bool vis)
    {
        icon.Visible = back.Visible = progressBar.Visible = bgProgress.Visible = vis;
    }
}
