using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// класс для выскакивающего окна с предложением отклаци влюдии на текстырах теслара и очков
/// </summary>
public class PopoutTeslarScoreTW : MenuParentNew, ITextureLoadable, ILocalized
{
    public static PopoutTeslarScoreTW instanse;
    /// <summary>
    /// Главная область куда выкачит окно
    /// </summary>
    protected GUIPlaneController backPop;
    /// <summary>
    /// кнопка из внешней функции данного меню
    /// </summary>
    protected GUIPlaneController infoPlane;
    /// <summary>
    /// инормация по операции: зачислили очки или пополнили теслар
    /// </summary>
    protected GUIPlaneController infoResultOperations;
    /// <summary>
    /// область для просмотра очков
    /// </summary>
    protected GUIPlaneController scoreView;
    /// <summary>
    /// область для просмотра теслара
    /// </summary>
    protected GUIPlaneController teslarView;
    /// <summary>
    /// кнопочка черного задненго фона
    /// </summary>
    protected UIButtonPressAble background;
    /// <summary>
    /// кнопка назад на фоне
    /// </summary>
    protected UIButtonPressAble backButton;
    /// <summary>
    /// кнопка просмотра теслязара
    /// </summary>
    protected UIButtonPressAble teslarBuyBut;
    /// <summary>
    /// кнопка просмотра очков
    /// </summary>
    protected UIButtonPressAble scoreBuyBut;
    /// <summary>
    /// кнопка покупки
    /// </summary>
    protected UIButtonPressAble buyButton;
    private Texture2D backgroundTex = null;
    private Texture2D backPopTex = null;
    private Texture2D transparentTex = null;
    private Texture2D teslarTex = null;
    private Texture2D scoreTex = null;
    private Texture2D[] buttonTex = null;
    private Texture2D[] itemTex = null;
    private Texture2D[] buttonOrangeTex = null;
    private GUIStyle guiStyle;
    private Localization.Languages curLanguage = Localization.Languages.None;
    private bool isLocalized;
    public void DoLocalize()
    {
        if (!isLocalized || curLanguage != Localization.GetLanguage)
        {
            notEnoughMoney = Localization.GetString("PopoutMenu", "notEnoughMoney");
            noInternet = Localization.GetString("PopoutMenu", "noInternetConnection");
            otherReason = Localization.GetString("PopoutMenu", "otherReason");
            teslarPropose = Localization.GetString("PopoutMenu", "teslarPropose");
            curLanguage = Localization.GetLanguage;
            isLocalized = true;
        }
    }

    public bool IsLocalized
    {
        get
        {
            return isLocalized;
        }
    }

    public Localization.Languages CurrentLanguage
    {
        get { return curLanguage; }
    }

    private string notEnoughMoney;
    private string noInternet;
    private string otherReason;
    private string teslarPropose;
    private IBuyAble content;
    /// <summary>
    /// объект по экртраюты внешних ограничений на покупку ( т.е. критаейрии открытияя данного объекта для покупки)
    /// </summary>
    public IBuyAble Content
    {
        get { return content; }
    }
    /// <summary>
    /// обаласть для закрытия окна, если было куплено нечто нужное
    /// </summary>
    private Rect popBackRect;
    bool closeAfterBuy = false;
    /// <summary>
    /// закрыть окно после часовой покупки
    /// </summary>
    public bool CloseAfterBuy
    {
        get { return closeAfterBuy; }
    }
    /// <summary>
    ///  проверка на способ покупки: true - покупака на внытриигровую валюту, false - на реальные денги
    /// </summary>
    bool score = false;
    private BuyAble.BuyResult result;

    void Awake()
    {
        instanse = this;
    }
    /// <summary>
    /// создаёт элементы меню, для открытия
    /// </summary>
    /// <param name="ActivateFunc">функция кнопки, которую нужно активировать после покупки</param>
    /// <param name="buyAble">элемент, который необходимо проверить</param>
    public void Create(System.Action ActivateFunc, IBuyAble buyAble)
    {
        Create(ActivateFunc, buyAble, false);
    }

    /// <summary>
    /// создаёт элементы меню, для открытия
    /// </summary>
    /// <param name="ActivateFunc">функция кнопки, которую нужно активировать после покупки</param>
    /// <param name="buyAble">элемент, который необходимо проверить</param>
    /// <param name="isClose">окно закрывается после открытия это меню</param>
    public void Create(System.Action ActivateFunc, IBuyAble buyAble, bool isClose)
    {
        Create(ActivateFunc, () => { }, buyAble, isClose);
    }

    /// <summary>
    /// создаёт элементы меню, для открытия
    /// </summary>
    /// <param name="ActivateFunc">функция кнопки, которую нужно активировать после покупки</param>
    /// <param name="buyAble">элемент, который необходимо проверить</param>
    /// <param name="isClose">окно закрывается после открытия это меню</param>
    /// <param name="DestroyPrev">Logic предпославших это окно, который надо разаружтиь, если необходимо открыт ь тешлассамгазин</param>
    public void Create(System.Action ActivateFunc, System.Action DestroyPrev, IBuyAble buyAble, bool isClose)
    {
        Create(ActivateFunc, DestroyPrev, buyAble, isClose, null);
    }

    /// <summary>
    /// создаёт элементы меню, для открытия
    /// </summary>
    /// <param name="ActivateFunc">функция кнопки, которую нужно активировать после покупки</param>
    /// <param name="DestroyPrev">Logic предпославших это окно, который надо разаружтиь, если необходимо открыт ь тешлассамгазин</param>
    /// <param name="buyAble">элемент, который необходимо проверить</param>
    /// <param name="isClose">окно закрывается после открытия это меню</param>
    /// <param name="recreateAction">действие окна предпославшего это ыекно, если после открытия тешлазмагазина, пользователь решил не покупать очки \ теслар.
    /// В следствиии всплывает окно как будто это то окно откуда вылазит данное и если в данном окне юязер покупает очки за теслар, то он должен вернуться к окну источнику</param>
    public void Create(System.Action ActivateFunc, System.Action DestroyPrev, IBuyAble buyAble, bool isClose, System.Action recreateAction)
    {
        Create(ActivateFunc, DestroyPrev, buyAble, isClose, recreateAction, () => { });
    }

    /// <summary>
    /// создаёт элементы меню, для открытия
    /// </summary>
    /// <param name="ActivateFunc">функция кнопки, которую нужно активировать после покупки</param>
    /// <param name="buyAble">элемент, который необходимо проверить</param>
    /// <param name="isClose">окно закрывается после открытия это меню</param>
    /// <param name="DestroyPrev">Logic предпославших это окно, который надо разаружтиь, если необходимо открыт ь тешлассамгазин</param>
    /// <param name="recreateAction">действие окна предпославшего это ыекно, если после открытия тешлазмагазина, пользователь решил не покупать очки \ теслар.
    /// В следствиии всплывает окно как будто это то окно откуда вылазит данное и если в данном окне юязер покупает очки за теслар, то он должен вернуться к окну источнику</param>
    /// <param name="doOnBuy">действие, если было покупка прошла успешно</param>
    public void Create(System.Action ActivateFunc, System.Action DestroyPrev, IBuyAble buyAble, bool isClose, System.Action recreateAction, System.Action doOnBuy)
    {
        closeAfterBuy = isClose;
        ActivateButtons = ActivateFunc;
        DestroyPrevious = DestroyPrev;
        ReCreateLastMenuAction = recreateAction;
        content = buyAble;
        DoOnBuy = doOnBuy;

        Create();
    }
    /// <summary>
    /// кнопки из главного меню присылают свои действия
    /// </summary>
    private System.Action ActivateButtons = () => { };

    /// <summary>
    /// функция удаления лоигка из меню куда вернёт юязера из магазина, если юзер открыл магазин очков через это окно
    /// </summary>
    private System.Action DestroyPrevious = () => { };

    /// <summary>
    /// функция отмены скупки чего-либо меню из теслазмазага ( чтобы созда лась заново таблица с допом)
    /// </summary>
    private System.Action ReCreateLastMenuAction = () => { };

    /// <summary>
    /// функция успешоного наоколения очков
    /// </summary>
    private System.Action DoOnBuy = () => { };


    /// <summary>
    /// метод создания элементов 
    /// </summary>
    public override void Create()
    {
        if (!create)
        {
            DoLocalize();
            // Score is tried first, so the premium-currency offer only appears when buying for
            // Score does not return Yes.
            BuyAble.BuyResult scoreResult = Content.IsBuyAble(BuyAble.Moneta.Score);
            if (scoreResult == BuyAble.BuyResult.AllowToBuy)
            {
                string question = string.Empty;
                if (Content is Upgrade)
                {
                    question = Localization.GetCommonString("purchase") + " \"" + (content as Upgrade).iconText + "\"" + content.ScoreText;
                }
                else
                {
                    question = Content.Description + " " + Content.ScoreText;
                }
                
                // Only one confirmation window can be shown at a time; if one is already open, the
                // request is dropped and the caller's buttons are re-enabled so the menu is not
                // left locked.
                if (YesNoWindow.instance.IsOpen)
                {
                    ActivateButtons();
                }
                else
                {
                    // The first callback is the confirm action and the second is the cancel
                    // action. Both end with ActivateButtons so the caller's buttons always come
                    // back.
                    YesNoWindow.instance.Create((obj) =>
                        {
                            // BuyThis runs first, then DoOnBuy, then ActivateButtons. Reordering
                            // them would let the caller react before the purchase has been
                            // applied.
                            Content.BuyThis(BuyAble.Moneta.Score);
                            DoOnBuy();
                            ActivateButtons();
                        },
                        (obj) =>
                        {
                            ActivateButtons();
                        },
                        question);
                }
                // Returns before LoadResources, so the full popup with its textures is never built
                // on this path.
                return;
            }
            BuyAble.BuyResult teslarResult = Content.IsBuyAble(BuyAble.Moneta.Teslar);
            if (teslarResult == BuyAble.BuyResult.AllowToBuy)
            {
                string question = string.Empty;
                if (Content is Upgrade)
                {
                    // The teslarPropose prefix is added only when the item also has a Score price,
                    // telling the player that Score was an option but could not be used.
                    question = (Content.ScorePrice > 0 ? teslarPropose : string.Empty) + " " + Localization.GetCommonString("purchase") + " \"" + (content as Upgrade).iconText + "\" " + Localization.GetCommonString("for") + " " + Content.TeslarsText;
                }
                else
                {
                    question = (Content.ScorePrice > 0 ? teslarPropose : string.Empty) + " " + Content.Description + " " + Localization.GetCommonString("for") + " " + Content.TeslarsText;
                }
                
                if (YesNoWindow.instance.IsOpen)
                {
                    ActivateButtons();
                }
                else
                {
                    YesNoWindow.instance.Create((obj) =>
                        {
                            Content.BuyThis(BuyAble.Moneta.Teslar);
                            DoOnBuy();
                            ActivateButtons();
                        },
                        (obj) =>
                        {
                            ActivateButtons();
                        },
                        question);
                }
                return;
            }
            // The shop offer appears only when both currencies report NotEnoughMoney. Any other
            // mix of results falls through to the checks below.
            if (scoreResult == BuyAble.BuyResult.NotEnoughMoney && teslarResult == BuyAble.BuyResult.NotEnoughMoney)
            {
                // Without a connection the currency shop cannot be offered, so only an
                // acknowledgement with a single callback is shown.
                if (GUIMain.instance.InternetConnection)
                {
                    if (YesNoWindow.instance.IsOpen)
                    {
                        ActivateButtons();
                    }
                    else
                    {
                        YesNoWindow.instance.Create((obj) =>
                        {
                            // DestroyPrevious tears down the calling menu before the shop opens.
                            // ActivateButtons is not called on this path, because the shop takes
                            // over the screen.
                            DestroyPrevious();
                            TeslaShopTW.instanse.Create();
                            // The shop's back action rebuilds the calling menu if the player
                            // leaves without buying. It is set after Create so it applies to the
                            // instance that was just opened.
                            if (ReCreateLastMenuAction != null)
                                TeslaShopTW.instanse.SetBackAction(ReCreateLastMenuAction);
                        },
                        (obj) =>
                        {
                            ActivateButtons();
                        },
                        notEnoughMoney);
                    }
                }
                else
                {
                    if (YesNoWindow.instance.IsOpen)
                    {
                        ActivateButtons();
                    }
                    else
                    {
                        YesNoWindow.instance.Create((obj) =>
                        {
                            ActivateButtons();
                        },
                        noInternet);
                    }
                }
                return;
            }
            // Only Score results are checked here. A refusal for these reasons is reported with
            // the generic otherReason text.
            if (scoreResult == BuyAble.BuyResult.AccessLevelIsToBig || scoreResult == BuyAble.BuyResult.GradeMaxed)
            {
                if (YesNoWindow.instance.IsOpen)
                {
                    ActivateButtons();
                }
                else
                {
                    YesNoWindow.instance.Create((obj) =>
                    {
                        ActivateButtons();
                    },
                    otherReason);
                }
                return;
            }
            // Any result not handled above reaches the full popup, which loads its textures here.
            // DestroyElements must run later to release them.
            LoadResources();

            background = UIButtonPressAble.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f, Screen.width, Screen.height), backgroundTex, Back, backgroundTex, true);
            background.Transform3D.parent = transform;
            // Each layer sits one unit lower in Z than the one it covers, so the background, the
            // panel and the controls stack in that order in front of the UI camera.
            background.Z = UICamera.distanseUI + buttonDistanse - 1;
            background.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.Standrard);
            UIAnimation.AlphaFromTo(background, 0.0f, 0.5f, 1);


            // Sizes come from the texture's pixel size multiplied by the scale for the selected
            // texture set, so the layout follows whichever texture folder is active.
            backPop = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f, backPopTex.width * TextureSelector.ScaleTextureSize.x, backPopTex.height * TextureSelector.ScaleTextureSize.y), backPopTex);
            backPop.Transform3D.parent = transform;
            backPop.Z = background.Z - 1;

            float width = buttonTex[0].width * TextureSelector.ScaleTextureSize.x;
            float height = buttonTex[0].height * TextureSelector.ScaleTextureSize.y;

            // The back button is placed near the panel's top-left corner: 45% of the width left of
            // centre plus 0.6 of a button width inward, and 40% of the height up minus 0.6 of a
            // button height.
            backButton = UIButtonPressAble.Create(new Rect(backPop.ScreenPosition.x - backPop.Width * 0.45f + width * 0.6f,
                backPop.ScreenPosition.y + backPop.Height * 0.4f - height * 0.6f, width, height), buttonTex[0], Back, buttonTex[1]);
            backButton.Transform3D.parent = backPop.Transform3D;
            backButton.Z = backPop.Z - 1;
            // Negating the X scale mirrors the button's texture horizontally.
            backButton.Transform3D.localScale = new Vector3(-backButton.Transform3D.localScale.x, backButton.Transform3D.localScale.y, backButton.Transform3D.localScale.z);

            // ScreenRect.x is used here where the back button uses ScreenPosition.x, so the two
            // buttons only mirror each other when those values agree.
            buyButton = UIButtonPressAble.Create(new Rect(backPop.ScreenRect.x + backPop.Width * 0.45f - width * 0.6f,
            backPop.ScreenPosition.y + backPop.Height * 0.4f - height * 0.6f, width, height), buttonOrangeTex[0], Buy, buttonOrangeTex[1]);

            buyButton.Transform3D.parent = backPop.Transform3D;
            buyButton.Z = backPop.Z - 1;
            // The buy button stays hidden until a currency is picked through TeslarBuy or
            // ScoreBuy, so Buy cannot run with no choice made.
            buyButton.Enabled = false;
            buyButton.Visible = false;

            teslarBuyBut = UIButtonPressAble.Create(new Rect(backPop.ScreenPosition.x, backPop.ScreenPosition.y - backPop.Height * 0.1f, 
                itemTex[0].width * TextureSelector.ScaleTextureSize.x, itemTex[0].height  * TextureSelector.ScaleTextureSize.y),
                 itemTex[0], TeslarBuy, itemTex[1]);
            teslarBuyBut.Transform3D.parent = backPop.Transform3D;
            teslarBuyBut.Z = backPop.Z - 1;

            teslarView = GUIPlaneController.Create(new Rect(teslarBuyBut.ScreenPosition.x, teslarBuyBut.ScreenPosition.y, 
                teslarTex.width * TextureSelector.ScaleTextureSize.x, teslarTex.height * TextureSelector.ScaleTextureSize.y),
                teslarTex);
            // The currency icons are parented to this object rather than to the panel, so they do
            // not inherit the panel's grow-in scaling.
            teslarView.Transform3D.parent = transform;
            teslarView.Z = teslarBuyBut.Z - 1;

            scoreBuyBut = UIButtonPressAble.Create(new Rect(backPop.ScreenPosition.x, backPop.ScreenPosition.y,
                itemTex[0].width * TextureSelector.ScaleTextureSize.x, itemTex[0].height * TextureSelector.ScaleTextureSize.y),
                itemTex[0], ScoreBuy, itemTex[1]);
            scoreBuyBut.Transform3D.parent = backPop.Transform3D;
            scoreBuyBut.Z = backPop.Z - 1;


            scoreView = GUIPlaneController.Create(new Rect(scoreBuyBut.ScreenPosition.x, scoreBuyBut.ScreenPosition.y, 
                scoreTex.width * TextureSelector.ScaleTextureSize.x, scoreTex.height * TextureSelector.ScaleTextureSize.y),
                scoreTex);
            scoreView.Transform3D.parent = transform;
            scoreView.Z = scoreBuyBut.Z - 1;

            // The Score choice starts hidden, so only the premium-currency option is shown at
            // first.
            scoreBuyBut.Enabled = false;
            scoreBuyBut.Visible = false;
            scoreView.Visible = false;


            infoPlane = GUIPlaneController.Create(new Rect(backPop.ScreenRect.x, backPop.ScreenRect.y - backPop.Height * 0.4f, backPop.Width, backPop.Height * 0.1f), transparentTex);
            infoPlane.Transform3D.parent = backPop.Transform3D;
            infoPlane.Z = backPop.Z - 1;

            // The panel grows in from zero size over half a second. The width and height read here
            // are the final values captured before the animation starts.
            UIAnimation.WidthFromTo(backPop, 0.0f, backPop.Width, 0.5f, UIAnimation.GUIType.Normal);
            UIAnimation.HeightFromTo(backPop, 0.0f, backPop.Height, 0.5f, UIAnimation.GUIType.Normal);

            guiStyle = new GUIStyle();
            guiStyle.normal.textColor = Color.white;
            guiStyle.alignment = TextAnchor.MiddleCenter;
            guiStyle.font = TextureSelector.CurrentFont;
            guiStyle.fontStyle = TextureSelector.CurrentFontStyle;
            // The font size is about 3.65% of the screen height; for example, 1080 pixels gives
            // 39.
            guiStyle.fontSize = (int)(0.036458332f * Screen.height);

            create = true;
            enabled = true;
        }
    }

    /// <summary>
    /// метод удаления элементов на экарне
    /// </summary>
    public override void DestroyElements()
    {
        if (create)
        {
            // The order of removal matches the set of elements Create builds. Any element added to
            // Create has to be removed here too, or it stays on screen.
            background.Remove();
            backPop.Remove();
            backButton.Remove();
            teslarBuyBut.Remove();
            scoreBuyBut.Remove();
            infoPlane.Remove();
            buyButton.Remove();
            teslarView.Remove();
            scoreView.Remove();

            // ActivateButtons runs on every close, including after a purchase, so the caller's
            // buttons are always re-enabled.
            ActivateButtons();
            create = false;
            enabled = false;

            // Textures are unloaded last, after every element that uses them has been removed.
            UnLoadResources();
        }
    }

    private void Back(int idx)
    {
        DestroyElements();
    }

    /// <summary>
    /// метод обработки нажатий кнопки покупки теслара
    /// </summary>
    /// <param name="idx"></param>
    private void TeslarBuy(int idx)
    {
        score = false;
        buyButton.Enabled = buyButton.Visible = true;

        // The selected option's resting texture is switched to the highlighted one, and the other
        // option is reset to normal, so only one looks selected.
        teslarBuyBut.UnpressedTex2d = itemTex[1];
        scoreBuyBut.Tex2d = itemTex[0];
    }

    /// <summary>
    /// метод обработки нажатия по кнопке закупать за очки
    /// </summary>
    /// <param name="idx"></param>
    private void ScoreBuy(int idx)
    {
        score = true;
        buyButton.Enabled = buyButton.Visible = true;
        scoreBuyBut.UnpressedTex2d = itemTex[1];
        teslarBuyBut.Tex2d = itemTex[0];
    }

    /// <summary>
    /// функция обработки нажатия по кнопке покупки
    /// </summary>
    /// <param name="idx"></param>
    private void Buy(int idx)
    {
        // The purchase is checked again at the moment of buying, because the balance may have
        // changed since the popup opened.
        if (score)
        {
            result = content.IsBuyAble(BuyAble.Moneta.Score);
            if (result == BuyAble.BuyResult.AllowToBuy)
            {
                Content.BuyThis(BuyAble.Moneta.Score);
                // When closeAfterBuy is false, the popup stays open after a successful purchase.
                if (closeAfterBuy)
                    DestroyElements();
            }
        }
        else
        {
            result = content.IsBuyAble(BuyAble.Moneta.Teslar);
            if (result == BuyAble.BuyResult.AllowToBuy)
            {
                Content.BuyThis(BuyAble.Moneta.Teslar);
                if (closeAfterBuy)
                    DestroyElements();
            }
        }
    }

    #region TextureLoader
    public void LoadResources()
    {
        if (!isResourceLoaded)
        {


            backgroundTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Common/" + "blackGUI") as Texture2D;
 

            transparentTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Common/" + "transparent") as Texture2D;
            teslarTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Common/" + "teslar") as Texture2D;
            scoreTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Common/" + "score") as Texture2D;

            buttonTex = new Texture2D[2];
            buttonTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/" + "button_blueBig") as Texture2D;
            buttonTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/" + "button_blueBig2") as Texture2D;

            buttonOrangeTex = new Texture2D[2];
            // Both button texture sets use the same normal texture and differ only in the pressed
            // texture.
            buttonOrangeTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/" + "button_blueBig") as Texture2D;
            buttonOrangeTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/" + "button_orangeBig2") as Texture2D;


            itemTex = new Texture2D[2];
            itemTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewPopoutWindow/" + "but") as Texture2D;
            itemTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewPopoutWindow/" + "butSelected") as Texture2D;

            backPopTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewPopoutWindow/" + "popoutBack2") as Texture2D;

            isResourceLoaded = true;
        }
    }

    public void UnLoadResources()
    {
        if (isResourceLoaded)
        {
            // Clearing these references lets Resources.UnloadUnusedAssets free the textures. The
            // GC.Collect call before it drops any managed references that are still waiting to be
            // collected.
            backPopTex = backgroundTex = teslarTex = scoreTex = null;
            transparentTex = null;
            buttonTex = itemTex = buttonOrangeTex = null;

            System.GC.Collect();
            Resources.UnloadUnusedAssets();
            isResourceLoaded = false;
        }
    }

    public bool IsResourcesLoaded
    {
        get { return isResourceLoaded; }
    }
    #endregion
}
