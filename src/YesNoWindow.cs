/*
 * Shows a confirmation popup over a dimming full-screen plane, with either Yes and No buttons or a
 * single No button. Each Create overload stores the position, message and handlers and then calls
 * the parameterless Create. That method loads the textures and labels, builds the planes and
 * texts, and runs an opening animation of aniTime seconds, after which the buttons become
 * pressable. A button press copies its handler and calls DestroyElements, which clears the
 * handlers and animates the window out, and then runs the copied handler. DoDestroy later removes
 * the planes and unloads the textures.
 */
using UnityEngine;
using System;

public class YesNoWindow : MenuParentNew,ITextureLoadable,ILocalized
{
    /// <summary>
    /// Awake sets this to the last instance that ran it.
    /// </summary>
    public static YesNoWindow instance;

    private Texture2D backgroundTex;
    private Texture2D blackTex;
    private Texture2D[] buttonTex;

    public GUIPlaneController background;
    public GUIPlaneController black;
    public UIButtonPressAble yesButton;
    public UIButtonPressAble noButton;
    private string infoText;
    public Rect infoRect;

    bool yesBut = false;
    /// <summary>
    /// When set, the Yes button sits on the background's center line instead of its right half.
    /// Closing clears it, so it applies only to the Create call that set it.
    /// </summary>
    bool yesCenter = false;

    bool closing = false;
    /// <summary>
    /// Stores the layout of the window being closed, so a Create during the close can remove the
    /// right buttons.
    /// </summary>
    bool closingYesBut = false;

    Vector2 positionCenter;
    /// <summary>
    /// Length in seconds of the opening and closing animations; the buttons stay disabled for this
    /// long after opening.
    /// </summary>
    float aniTime = 0.4f;

    bool isLocalized = false;
    Localization.Languages curLanguage = Localization.Languages.None;
    public Text3D yesText;
    public Text3D noText;
    public Text3D infoTextPlane;

    float fontTimeAni = 0.4f;

    private string yesString;
    private string noString;

    public float AniTime
    {
        get { return aniTime; }
    }

    /// <summary>
    /// Create builds this, and it runs when the opening animation finishes. It enables the buttons
    /// and moves the info text under the background.
    /// </summary>
    public Action OnAnimationEnd;

    void Awake()
    {
        instance = this;
    }

    public string YesText
    {
        set 
        {
            yesText.Text = value;
        }
        get
        {
            return yesText.Text;
        }
    }

    public string NoText
    {
        set
        {
            noText.Text = value;
        }
        get
        {
            return noText.Text;
        }
    }

    /// <summary>
    /// Empty delegates let Yes(0) and No(0) run even when no handler was added. Closing resets both
    /// to empty delegates, and the next Create adds to them.
    /// </summary>
    public Action<int> Yes = delegate { };
    public Action<int> No = delegate { };

    public void Create(Action<int> yesFunc, bool center, Action<int> noFunc, string info, Vector2 pos)
    {
        // This is set before calling the shared overload so that the layout built in Create()
        // reads it.
        yesCenter = center;
        this.Create(yesFunc, noFunc, info, pos);
    }

    public void Create(Action<int> yesFunc, Action<int> noFunc, string info, Vector2 pos)
    {
        positionCenter = pos;
        // A second Create while the window is open, with no close in between, only adds more
        // handlers and does not rebuild the window, because Create() builds only when create is
        // false.
        Yes += yesFunc;
        No += noFunc;
        infoText = info;
        yesBut = true;
        Create();
    }

    Rect backgroundRect;

    public Rect BackgroundRect
    {
        get { return backgroundRect; }
    }

    public bool IsOpen
    {
        get { return create; }
    }

    public void Create(Action<int> yesFunc,Action<int> noFunc, string info)
    {
        positionCenter = new UnityEngine.Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        Yes += yesFunc;
        No += noFunc;
        infoText = info;
        yesBut = true;
        Create();
    }

    public void Create(Action<int> noFunc, string info, Vector2 pos)
    {
        positionCenter = pos;
        No += noFunc;
        infoText = info;
        // A single No button is built, centered under the text.
        yesBut = false;
        Create();
    }

    public void Create(Action<int> noFunc, string info)
    {
        Create(noFunc, info, new UnityEngine.Vector2(Screen.width * 0.5f, Screen.height * 0.5f));
    }

    public void NoButton(int idx)
    {
        // The handler is copied before DestroyElements replaces No with an empty delegate; without
        // this copy the press would call nothing.
        Action<int> handler = No;

        // The buttons are disabled straight away so a second tap during the closing animation cannot
        // call a handler again.
        noButton.Enabled = false;
        if (yesBut)
        {
            yesButton.Enabled = false;
        }
        DestroyElements();

        handler(0);
    }

    public void YesButton(int idx)
    {
        // As in NoButton, the handler is copied before DestroyElements clears it.
        Action<int> handler = Yes;

        yesButton.Enabled = false;
        noButton.Enabled = false;
        DestroyElements();

        handler(0);
    }

    public override void Create()
    {
        // A window that is still closing is removed at once so the new one can be built.
        if (create && closing)
        {
            // The handlers and layout of the new request are saved because DoDestroy resets them,
            // and they are restored afterwards.
            Action<int> newYes = Yes;
            Action<int> newNo = No;
            bool newYesBut = yesBut;
            bool newCenter = yesCenter;

            // DoDestroy removes yesButton only when yesBut is set, so the closing window's layout
            // is put back first.
            yesBut = closingYesBut;
            // This stops the pending DoDestroy from the close, so it cannot run against the new
            // window.
            UIAnimation.StopAllCalls(this);
            DoDestroy();

            Yes = newYes;
            No = newNo;
            yesBut = newYesBut;
            yesCenter = newCenter;
        }

        if (!create)
        {
            UIAnimation.StopAllCalls(this);

            // The textures and the yes/no strings must be ready before any plane or text is built.
            LoadResources();
            DoLocalize();

            background = GUIPlaneController.Create(new Rect(positionCenter.x,positionCenter.y, backgroundTex.width * TextureSelector.ScaleTextureSize.x, backgroundTex.height * TextureSelector.ScaleTextureSize.y), backgroundTex);
            background.Transform3D.parent = transform;
            // Each element's Z is placed relative to UICamera.distanseUI: the black overlay at
            // backDistanse, the background one unit less, and the buttons at buttonDistanse. Each
            // text sits one unit less than its parent.
            background.Z = UICamera.distanseUI + backDistanse - 1f;
            background.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);

            black = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f, Screen.width, Screen.height), blackTex, true);
            black.Transform3D.parent = transform;
            black.Z = UICamera.distanseUI + backDistanse;
            black.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
            black.Alpha = 0.8f;

            float textWidth = buttonTex[0].width * TextureSelector.ScaleTextureSize.x;
            float textHeight = buttonTex[0].height * TextureSelector.ScaleTextureSize.y;

            if (TextureSelector.IsWideScreen)
            {
                textWidth *= TextureSelector.ScaleIPhone.x;
                textHeight *= TextureSelector.ScaleIPhone.y;

                // On wide screens the background becomes 1.5 times as wide and 2 times as tall,
                // and the buttons are scaled by ScaleIPhone.
                background.Width *= 1.5f;
                background.Height *= 2.0f;
            }

            // This is read after the wide-screen resize, so it holds the full size that both the
            // opening and closing animations work from.
            backgroundRect = background.GetCurrentRect;

            if (yesBut)
            {
                // Yes sits one button width inside the right half and No one button width inside
                // the left. For example, a background 400 wide at x 500 with 100-wide buttons
                // gives Yes x 600 and No x 400. Both sit near the bottom edge, 0.85 of a button
                // height up, or one full height on wide screens.
                yesButton = UIButtonPressAble.Create(new Rect(background.ScreenPosition.x + (yesCenter ? 0 : background.Width * 0.5f - textWidth), background.ScreenPosition.y + background.Height * 0.5f - textHeight * (TextureSelector.IsWideScreen ? 1.0f : 0.85f), textWidth, textHeight), buttonTex[0], new Action<int>(YesButton), buttonTex[1]);
                yesButton.Transform3D.parent = background.transform;
                yesButton.Z = UICamera.distanseUI + buttonDistanse;
                yesButton.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);

                yesText = Text3D.CreateText(yesButton.GetCurrentRect, yesString, TextureSelector.ButtonFontSize);
                yesText.Transform3D.parent = yesButton.Transform3D;
                yesText.Z = yesButton.Z - 1f;

                // The buttons start disabled, and OnAnimationEnd enables them.
                yesButton.Enabled = false;

                noButton = UIButtonPressAble.Create(new Rect(background.ScreenPosition.x - background.Width * 0.5f + textWidth, background.ScreenPosition.y + background.Height * 0.5f - textHeight * (TextureSelector.IsWideScreen ? 1.0f : 0.85f), textWidth, textHeight), buttonTex[0], new Action<int>(NoButton), buttonTex[1]);
                noButton.Transform3D.parent = background.transform;
                noButton.Z = UICamera.distanseUI + buttonDistanse;
                noButton.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);

                noButton.Enabled = false;

                noText = Text3D.CreateText(noButton.GetCurrentRect, noString, TextureSelector.ButtonFontSize);
                noText.Transform3D.parent = noButton.Transform3D;
                noText.Z = noButton.Z - 1f;
            }
            else
            {
                // Without a Yes button, the No button is centered horizontally.
                noButton = UIButtonPressAble.Create(new Rect(background.ScreenPosition.x, background.ScreenPosition.y + background.Height * 0.5f - textHeight * (TextureSelector.IsWideScreen ? 1.0f : 0.85f), textWidth, textHeight), buttonTex[0], new Action<int>(NoButton), buttonTex[1]);
                noButton.Transform3D.parent = background.transform;
                noButton.Z = UICamera.distanseUI + buttonDistanse;
                noButton.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);

                noButton.Enabled = false;

                noText = Text3D.CreateText(noButton.GetCurrentRect, noString, TextureSelector.ButtonFontSize);
                noText.Transform3D.parent = noButton.Transform3D;
                noText.Z = noButton.Z - 1f;
            }

            // The text area is 70% of the background width, and its height is the background
            // height minus 1.2 button heights. infoRect stores it by its left and top edges, while
            // the text plane receives the area's center.
            infoRect = new Rect(background.ScreenPosition.x - background.Width * 0.35f, background.ScreenPosition.y - background.Height * 0.5f, background.Width * 0.7f, background.Height - noButton.Height * 1.2f);

            infoTextPlane = Text3D.CreateText(new Rect(background.ScreenPosition.x, background.ScreenPosition.y - background.Height * 0.5f + (background.Height - noButton.Height * 1.2f) * 0.5f, background.Width * 0.7f, background.Height - noButton.Height * 1.2f), infoText, LocalFont, TextureSelector.CurrentFontStyle, CurrentDeviceScreenFontSize);
            infoTextPlane.Transform3D.parent = transform;
            infoTextPlane.Anchor = TextAnchor.MiddleCenter;
            infoTextPlane.Z = background.Z - 1f;

            // The background grows from zero width and height to its full size over aniTime.
            UIAnimation.WidthFromTo(background, BackgroundRect.width * 0, BackgroundRect.width, aniTime);
            UIAnimation.HeightFromTo(background, backgroundRect.height * 0, BackgroundRect.height, aniTime);

            // Alpha fades run only on iOS; on other devices only the size animates.
            if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.iOS)
            {
                UIAnimation.AlphaFromTo(background, 0, 1, aniTime);

                if (yesBut)
                {
                    UIAnimation.AlphaFromTo(yesButton, 0, 1, aniTime);
                    UIAnimation.AlphaFromTo(yesText, 0, 1, fontTimeAni);
                }

                UIAnimation.AlphaFromTo(black, 0, 0.8f, aniTime);

                UIAnimation.AlphaFromTo(noButton, 0, 1, aniTime);
                UIAnimation.AlphaFromTo(noText, 0, 1, fontTimeAni);

                // The message starts fading in 0.1 s late and fades over 0.3 s, so it finishes at
                // the same 0.4 s as the other fades.
                UIAnimation.AlphaFromTo(infoTextPlane, 0, 1, fontTimeAni - 0.1f, 0.1f);
            }

            OnAnimationEnd = delegate()
            {
                infoTextPlane.Transform3D.parent = background.Transform3D;

                if (yesBut)
                {
                    yesButton.Enabled = true;
                }

                noButton.Enabled = true;
            };

            // This runs OnAnimationEnd after aniTime, at the end of the opening animation.
            new FunctionsCall(aniTime, delegate()
            {
                OnAnimationEnd();
            });


            SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);

            // create marks the window as open (IsOpen) and blocks rebuilding until DoDestroy
            // clears it.
            create = true;
            enabled = true;
        }
    }

    public override void DestroyElements()
    {
        // From here until DoDestroy the window counts as closing, which lets Create remove it at
        // once and build a new one.
        closing = true;
        closingYesBut = yesBut;
        yesCenter = false;
        Yes = delegate { };
        No = delegate { };

        SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
        
        noButton.Tex2d = noButton.UnpressedTex2d;

        if (yesBut)
        {
            yesButton.Tex2d = yesButton.UnpressedTex2d;
        }

        // While closing, the background grows to 1.5 times its full size over aniTime, and on iOS
        // every element also fades to zero alpha.
        UIAnimation.WidthTo(background, BackgroundRect.width * 1.5f, aniTime);
        UIAnimation.HeightTo(background, BackgroundRect.height * 1.5f, aniTime);


        if (TextureSelector.CurrentDeviceType == TextureSelector.DeviceType.iOS)
        {
            UIAnimation.AlphaTo(background, 0, aniTime);

            if (yesBut)
            {
                UIAnimation.AlphaTo(yesButton, 0, aniTime);
                UIAnimation.AlphaTo(yesText, 0, fontTimeAni);
            }

            UIAnimation.AlphaTo(noButton, 0, aniTime);
            UIAnimation.AlphaTo(noText, 0, fontTimeAni);

            UIAnimation.AlphaTo(infoTextPlane, 0, fontTimeAni);

            UIAnimation.AlphaTo(black, 0, aniTime);
        }


        // DoDestroy runs after the aniTime closing animation; Create cancels it with StopAllCalls
        // when it interrupts a close.
        UIAnimation.DoRealDelayCall(this, DoDestroy, aniTime);
    }

    void DoDestroy()
    {
        if (create)
        {
            Debug.Log("Destroy = " + Yes);

            background.Remove();

            if (yesBut)
            {
                yesButton.Remove();
            }

            noButton.Remove();
            black.Remove();

            Yes = delegate { };
            No = delegate { };

            closing = false;
            create = false;
            enabled = false;

            yesCenter = false;

            // The textures are released only after the planes that use them have been removed.
            UnLoadResources();
        }
    }

    public void LoadResources()
    {
        if (!isResourceLoaded)
        {
            // The textures are loaded once per open, because UnLoadResources clears
            // isResourceLoaded at the end of each close.
            backgroundTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewPopoutWindow/yesnoBack") as Texture2D;
            blackTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Common/blackGUI") as Texture2D;

            buttonTex = new Texture2D[2];
            buttonTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_blueBig") as Texture2D;
            buttonTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_orangeBig2") as Texture2D;

            isResourceLoaded = true;
        }
    }
    public void UnLoadResources()
    {
        if (isResourceLoaded)
        {
            Resources.UnloadAsset(backgroundTex);
            backgroundTex = null;
            Resources.UnloadAsset(blackTex);
            blackTex = null;

            // The button textures are not unloaded one by one; dropping the array lets
            // UnloadUnusedAssets free them along with any other unreferenced assets.
            buttonTex = null;

            Resources.UnloadUnusedAssets();

            isResourceLoaded = false;
        }
    }
    public bool IsResourcesLoaded
    {
        get { return isResourceLoaded; }
    }
    public void DoLocalize()
    {
        // The button labels are read again on every call, so each Create picks up the current
        // language; the check below only updates the tracking state.
        yesString = Localization.GetCommonString("yes");
        noString = Localization.GetCommonString("no");


         if (!isLocalized || curLanguage != Localization.GetLanguage)
        {
            curLanguage = Localization.GetLanguage;

            isLocalized = true;
        }
    }

    public bool IsLocalized
    {
        get { return isLocalized; }
    }

    public Localization.Languages CurrentLanguage
    {
        get { return curLanguage; }

    }
}
