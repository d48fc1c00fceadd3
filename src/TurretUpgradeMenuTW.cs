/*
 * Builds a full-screen turret menu with two modes. In the info mode the player swipes through
 * every cannon in TurretsLogic.instance.cannons to see its stats and buy it for a slot. In the
 * upgrade mode the slot's grades appear as TurretUpgradePlaneController rows, and their summed
 * price can be bought, or the turret sold when nothing is chosen. A Create overload sets the slot,
 * turret index, texture path and state, then the parameterless Create loads textures, localizes
 * strings and builds every view once. Swipe callbacks move the turret pictures, and Update eases
 * them toward the offset kept in swipeTo. DestroyElements removes everything and unloads the
 * textures.
 */
using UnityEngine;
using System.Collections.Generic;

public class TurretUpgradeMenuTW : MenuParentNew, ITextureLoadable, ILocalized
{
    /// <summary>
    /// Set in Awake; other menus and popups reach this menu through it, for example to call
    /// ActivateButtons or RecalcSumm.
    /// </summary>
    public static TurretUpgradeMenuTW instance;

    /// <summary>
    /// UpgradeMenu shows grade rows for the turret already in currentSlot; TurretInfoMenu shows
    /// stats with swipe browsing. CreateUpgradeController switches an info menu into the upgrade
    /// mode in place after a turret is bought.
    /// </summary>
    public enum State {UpgradeMenu, TurretInfoMenu}

    //текстурки
    Texture2D backgroundTex;
    Texture2D backPlaneTex;
    Texture2D forePlaneTex;
    Texture2D potentialPlaneTex;
    Texture2D moneyTex;
    Texture2D topTex;
    Texture2D turretInfoLeftTex;
    /// <summary>
    /// Start, end and middle pieces handed to every upgrade row in CreateUpgradeController.
    /// </summary>
    Texture2D newStartTex, newEndTex, newMidTex;
    /// <summary>
    /// Two textures, both passed to the back and next buttons as their two button images.
    /// </summary>
    Texture2D[] buttonTex;
    /// <summary>
    /// Each of these three arrays holds a transparent texture at index 0 and the real button image
    /// at index 1.
    /// </summary>
    Texture2D[] plusTex;
    Texture2D[] minusTex;
    Texture2D[] helpTex;
    /// <summary>
    /// Three textures: index 0 is used for the first stat row, index 2 for the last row, and index
    /// 1 for the rows in between.
    /// </summary>
    Texture2D[] turretInfoStatsTex;
    /// <summary>
    /// One picture per cannon in the info mode and a single picture in the upgrade mode; its length
    /// decides how many turret views exist and where swiping stops.
    /// </summary>
    Texture2D[] turretTex;

    //контроллеры
    GUIPlaneController background;
    GUIPlaneController moneyView;
    GUIPlaneController top;
    GUIPlaneController turretInfoLeft;
    /// <summary>
    /// The slot being bought into or upgraded; Back passes its numOfSlot minus one to TurretMenuTW.
    /// </summary>
    public CannonSlotScript currentSlot;
    GUIPlaneController[] turretInfoStats;
    /// <summary>
    /// One plane per entry of turretTex, laid out one screen width apart so that only one is
    /// centred at a time.
    /// </summary>
    GUIPlaneController[] turretView;
    /// <summary>
    /// One row per entry of currentSlot.turretGrades, built only in the upgrade mode.
    /// </summary>
    TurretUpgradePlaneController[] controllers;
    UIButtonPressAble backButton;
    UIButtonPressAble nextButton;

    //данные о состоянии на текущий момент
    int currentTurret = -1;
    /// <summary>
    /// Price now shown and charged by Buy: in the info mode it is the shown cannon's price, and in
    /// the upgrade mode it is the sum that RecalcSumm takes over all rows.
    /// </summary>
    float scoreGrades = 0;
    float teslarsGrades = 0;
    /// <summary>
    /// Texture name of the single turret picture loaded in the upgrade mode.
    /// </summary>
    string pathTex;
    State state;
    /// <summary>
    /// Together with curLanguage this lets DoLocalize skip rereading strings unless they were never
    /// read or the language has changed.
    /// </summary>
    bool isLocalized = false;
    string back;

    Localization.Languages curLanguage = Localization.Languages.None;
    string lifeString;
    string energyString;
    string rangeString;
    string damageString;
    string buyString;
    string sellString;
    string topName;
    string turretBuyString;
    string buyUpgradesString;
    string sellTurretString;
    public string scoreString;
    public string teslarString;
    public string costString;

    /// <summary>
    /// One localized description per cannon, with the same index as TurretsLogic.instance.cannons.
    /// </summary>
    string[] description;

    /// <summary>
    /// The info plane's rect shrunk to 90% and kept centred, so the description text sits inside
    /// the plane's border.
    /// </summary>
    Rect turretInfoLeftRect;

    Text3D topText;
    Text3D backText;
    Text3D buyText;
    Text3D scoreLeft;
    Text3D scoreRight;
    Text3D infoText;
    /// <summary>
    /// Five entries each, one per stat row: life, damage, range, energy, cost.
    /// </summary>
    Text3D[] infoStatsText;
    Text3D[] valueText;

    SwipeDetector swipe;

    /// <summary>
    /// Target offset of all turret views from their start positions, always a whole number of
    /// screen widths; for example, showing turret 2 on a 1024-pixel screen gives x = -2048.
    /// </summary>
    Vector2 swipeTo;
    /// <summary>
    /// Drag offset gathered while the finger moves; Update decays it back toward zero once the
    /// swipe ends.
    /// </summary>
    Vector2 currentSwipe;
    /// <summary>
    /// Each turret view's screen position at creation, keyed by the view; only turret views are
    /// stored here.
    /// </summary>
    Dictionary<IUITransform, Vector2> startPositions;

    void Awake()
    {
        // The last instance to wake becomes the static instance.
        instance = this;  
    }

    //новый метод Create, присутствует метод Create() и в базовом классе
    /*необходимый метод Create, так как в TurretUpgradeMenu есть два различных состояния - 
     * короткое - просмотр информации и покупка (апгрейд) турели и полное состояние (меню апгрейда), в котором 
     * можно перемещать апгрейды в плюс и минус*/
    public void Create(CannonSlotScript slot, int indexTurret)
    {
        // The state and the index must be set before the parameterless Create, because
        // LoadResources and the layout both branch on them.
        currentTurret = indexTurret;
        pathTex = TurretsLogic.instance.cannons[currentTurret].turretName;
        currentSlot = slot;
        state = State.TurretInfoMenu;
        Create();
    }

    //создание меню апгрейда и покупки (с прокачиванием апгрейдов на турелях)
    public void Create(CannonSlotScript slot)
    {
        // The picture name comes from the slot's own cannonScript, not from the cannons list.
        pathTex = slot.cannonScript.turretName;
        currentSlot = slot;
        state = State.UpgradeMenu;
        Create();
    }

    public override void Create() //необходимый метод Create
    {

        // Repeated calls do nothing while the menu is built, so DestroyElements must run before
        // the menu can be rebuilt for another turret or mode.
        if (!create)
        {
            
            GUIMain.SetScreenSettings(GUIMain.Screens.TurretUpgradeMenu);
            // Textures are loaded first because every size below comes from their pixel
            // dimensions, and the strings are localized before any text is created.
            LoadResources();
            DoLocalize();


            // The background is 1.25 times the screen size and centred, so it overshoots every
            // edge.
            background = GUIPlaneController.Create(
            new Rect(Screen.width * .5f, Screen.height * .5f, Screen.width*1.25f, Screen.height*1.25f),
            backgroundTex, true);
            background.Transform3D.parent = transform;
            background.Z = UICamera.distanseUI + backDistanse;
            background.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.TextureOnly);

            // The top bar's top edge sits 0.1*35/384 of the screen height below the screen top; on
            // a 768-pixel-high screen that is 7 pixels.
            float topTexHeight = topTex.height * TextureSelector.ScaleTextureSize.y;
            top = GUIPlaneController.Create(
            new Rect(Screen.width * 0.5f,                                 // x
            topTexHeight * 0.5f + 0.1f*35f/384f*Screen.height,// y                  
            topTex.width * TextureSelector.ScaleTextureSize.x,         // width
            topTexHeight),                                             //height
            topTex);
            top.Transform3D.parent = transform;
            top.Z = background.Z - 1;
            // The title shows topName in the upgrade mode and the chosen cannon's viewName in the
            // info mode; SetInfoForTurret updates it while swiping.
            topText = Text3D.CreateText(top.GetCurrentRect, state == State.UpgradeMenu ? topName : 
                TurretsLogic.instance.cannons[currentTurret].viewName, TextureSelector.TopSize);
            topText.Transform3D.parent = top.Transform3D;
            
            // The buttons share one size, scaled by WidthPercent and, on wide screens, further by
            // ScaleIPhone.
            float backNextTexWidth = buttonTex[0].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
            float backNextTexHeight = buttonTex[0].height * TextureSelector.ScaleTextureSize.y;

            if (TextureSelector.IsWideScreen)
            {
                backNextTexWidth *= TextureSelector.ScaleIPhone.x;
                backNextTexHeight *= TextureSelector.ScaleIPhone.y;
            }

            // The back button's left edge is 35/1024 of the screen width from the left, and its
            // bottom edge is 8.5/384 of the screen height above the bottom.
            backButton = UIButtonPressAble.Create(
            new Rect(35f/1024f * Screen.width + backNextTexWidth * 0.5f,                   //x
                     Screen.height - 8.5f/384f*Screen.height - backNextTexHeight * 0.5f,   //y
                     backNextTexWidth,                                                     //width
                     backNextTexHeight),                                                   //height
            buttonTex[0], Back, buttonTex[1], true);
            backButton.Transform3D.parent = transform;
            backButton.Z = UICamera.distanseUI + buttonDistanse;
            backText = Text3D.CreateText(backButton.GetCurrentRect, back, TextureSelector.ButtonFontSize);
            backText.Transform3D.parent = backButton.Transform3D;

            // The next button mirrors the back button across the vertical centre line.
            nextButton = UIButtonPressAble.Create(
            new Rect(Screen.width - ( 35f/1024f * Screen.width + backNextTexWidth * 0.5f),                   //x
                     Screen.height - 8.5f/384f*Screen.height - backNextTexHeight * 0.5f,   //y
                     backNextTexWidth,                                                     //width
                     backNextTexHeight),                                                   //height
            buttonTex[0], Buy, buttonTex[1], true);
            nextButton.Transform3D.parent = transform;
            nextButton.Z = UICamera.distanseUI + buttonDistanse;
            // Negating the x scale flips the shared button texture horizontally for the right-hand
            // button.
            nextButton.Transform3D.localScale = new Vector3( -nextButton.Transform3D.localScale.x, 
 		         nextButton.Transform3D.localScale.y, nextButton.Transform3D.localScale.z);

            // The first label is "sell" in the upgrade mode and "buy" in the info mode; RecalcSumm
            // replaces it later.
            buyText = Text3D.CreateText(nextButton.GetCurrentRect, state == State.UpgradeMenu ? sellString : buyString, TextureSelector.ButtonFontSize);
            buyText.Transform3D.parent = nextButton.Transform3D;

            // All turret views take their size from the first picture.
            float turretHeightForView = turretTex[0].height * TextureSelector.ScaleTextureSize.y;
            float turretWidthForView = turretTex[0].width * TextureSelector.ScaleTextureSize.x;
           

            startPositions = new Dictionary<IUITransform, Vector2>();

            turretView = new GUIPlaneController[turretTex.Length];
            // View i is centred i screen widths to the right of the screen centre, just below the
            // top bar with a gap of 4/384 of the screen height.
            for (int i = 0; i < turretView.Length; i++)
            {
                turretView[i] = GUIPlaneController.Create(
                                new Rect(Screen.width * 0.5f + Screen.width * i,                               // x
                                turretHeightForView * 0.5f + top.ScreenPosition.y + topTexHeight * 0.5f + 
                                4f / 384f * Screen.height,                          // y
                                turretWidthForView,                                         // width
                                turretHeightForView),                                      //height
                                turretTex[i]);
                turretView[i].Transform3D.parent = transform;
                turretView[i].Z = UICamera.distanseUI + backDistanse - 1;

                startPositions[turretView[i]] = turretView[i].ScreenPosition;
            }

            // The upgrade prices start at zero, so the next button means "sell" until RecalcSumm
            // sums the rows.
            if (state == State.UpgradeMenu)
            {
                CreateUpgradeController();

                scoreGrades = 0;
                teslarsGrades = 0;
            }

            else
            {
                //создание информационных плоскоcтей
                float turretInfoLeftTexWidth = turretInfoLeftTex.width * TextureSelector.ScaleTextureSize.x;
                turretInfoLeft = GUIPlaneController.Create(
                                 new Rect( Screen.width * 0.5f - turretInfoLeftTexWidth * 0.5f,               // x
                                 (turretInfoLeftTex.height * TextureSelector.ScaleTextureSize.y) * 0.5f +
                                 turretView[0].ScreenPosition.y + turretView[0].Height * 0.5f + 
                                 4f/384f*Screen.height,               // y
                                 turretInfoLeftTexWidth,                                                      // width
                                 turretInfoLeftTex.height * TextureSelector.ScaleTextureSize.y),              //height
                                 turretInfoLeftTex);
                turretInfoLeft.Transform3D.parent = transform;
                turretInfoLeft.Z = UICamera.distanseUI + buttonDistanse;
                turretInfoLeftRect = new Rect(turretInfoLeft.GetCurrentRect.x - turretInfoLeft.
                                     GetCurrentRect.width * 0.45f, turretInfoLeft.GetCurrentRect.y -
                                     turretInfoLeft.GetCurrentRect.height * 0.45f,
                                     turretInfoLeft.GetCurrentRect.width * 0.9f, 
                                     turretInfoLeft.GetCurrentRect.height * 0.9f);
                infoText = Text3D.CreateText(turretInfoLeftRect, string.Empty, LocalFont, TextureSelector.CurrentFontStyle, 
                                             CurrentDeviceScreenFontSize);
                infoText.Transform3D.parent = turretInfoLeft.Transform3D;
                infoText.Anchor = TextAnchor.UpperLeft;
                infoText.Alignment = TextAlignment.Left;

                // The rows are life, damage, range, energy and cost, in the same order as statText
                // and valStats.
                turretInfoStats = new GUIPlaneController[5];
                infoStatsText = new Text3D[5];
                valueText = new Text3D[5];

                TurretParent tp = TurretsLogic.instance.cannons[currentTurret];

                string[] statText = new string[]{ "     " + lifeString + string.Empty, "   " + damageString + string.Empty, 
                                                  "   " + rangeString + string.Empty, "   " + energyString + string.Empty,
                                                  "      " + costString + string.Empty };

                // The cost row joins both prices; for example, ScorePrice 500 and TeslarsPrice 3
                // give "$500 (" + teslarString + " 3)".
                string[] valStats = new string[]{ tp.lifeMax.ToString(), tp.damage.ToString(), tp.range.ToString(), 
                                        tp.energyMax.ToString(), 
                                       "$" + tp.upgrade.ScorePrice + " (" + teslarString + " " + tp.upgrade.TeslarsPrice + ")" };

                float statsHeightTop = turretInfoStatsTex[0].height * TextureSelector.ScaleTextureSize.y;
                // A quarter of the height left after five rows becomes the gap between rows, so
                // the four gaps fill the plane exactly; for example, a 300-high plane with 40-high
                // rows gives gaps of 25, and the last row ends at 4*65+40 = 300.
                float remainHeight = (turretInfoLeft.Height - statsHeightTop * 5) * 0.25f;

                for (int i = 0; i < turretInfoStats.Length; i++)
                {
                    // The texture index is 0 for the first row, 2 for the last and 1 otherwise;
                    // the x factors 0.48, 0.46 and 0.5 nudge each row relative to 0.51 of the
                    // screen width.
                    turretInfoStats[i] = GUIPlaneController.Create(
                                         new Rect(Screen.width * 0.51f + turretInfoStatsTex[i == 0 ? 0 : 
                                         (i == 4 ? 2 : 1)].width * TextureSelector.ScaleTextureSize.x * 
                                         (i == 0 ? 0.48f : i == 4 ? 0.46f : 0.5f),  // x
                                         turretInfoLeft.ScreenPosition.y - turretInfoLeft.Height * 0.5f + statsHeightTop * 0.5f +
                                        (statsHeightTop + remainHeight) * i,               // y
                                         turretInfoStatsTex[i == 0 ? 0 : (i == 4 ? 2 : 1)].width * 
                                         TextureSelector.ScaleTextureSize.x,                                         // width
                                         statsHeightTop),                                      //height
                                         turretInfoStatsTex[i == 0 ? 0 : (i == 4 ? 2 : 1)]);
                    turretInfoStats[i].Transform3D.parent = transform;
                    turretInfoStats[i].Z = background.Z - 1;
                    // The label rect is shifted and narrowed to 90% in the same way as
                    // turretInfoLeftRect.
                    infoStatsText[i] = Text3D.CreateText(new Rect(turretInfoStats[i].GetCurrentRect.x - turretInfoStats[i].
                                       GetCurrentRect.width * 0.45f, turretInfoStats[i].GetCurrentRect.y,
                                       turretInfoStats[i].GetCurrentRect.width * 0.9f, turretInfoStats[i].GetCurrentRect.height),
                                       statText[i], LocalFont, TextureSelector.CurrentFontStyle, CurrentDeviceScreenFontSize);
                    infoStatsText[i].Transform3D.parent = turretInfoStats[i].Transform3D;
                    infoStatsText[i].Anchor = TextAnchor.MiddleLeft;

                    valueText[i] = Text3D.CreateText(GetValueRect(turretInfoStats[i].GetCurrentRect), valStats[i], LocalFont,
                                   TextureSelector.CurrentFontStyle, CurrentDeviceScreenFontSize);
                    valueText[i].Transform3D.parent = turretInfoStats[i].transform;
                    valueText[i].Anchor = TextAnchor.MiddleRight;
                    Debug.Log("stat = " + statText[i] + " val = " + valStats[i]);
                }
                // The starting info-mode price is the cannon's score price plus its teslar price
                // rounded by GetTeslarRound.
                scoreGrades = TurretsLogic.instance.cannons[currentTurret].upgrade.ScorePrice;
                teslarsGrades = BuyAble.GetTeslarRound(TurretsLogic.instance.cannons[currentTurret].upgrade.TeslarsPrice);
            }

            //створення відображення очків в лабі і цін на покупку
            float moneyWidthPlane = moneyTex.width * TextureSelector.ScaleTextureSize.x;
            float moneyHeightPlane = moneyTex.height * TextureSelector.ScaleTextureSize.y;
            moneyView = GUIPlaneController.Create(
                        new Rect(Screen.width * 0.5f, backButton.ScreenPosition.y + (TextureSelector.IsWideScreen ? 
                        backButton.Height * 0.1f: 0), moneyWidthPlane, moneyHeightPlane), moneyTex);
            moneyView.Transform3D.parent = transform;
            moneyView.Z = UICamera.distanseUI + buttonDistanse;

            // The left column holds two labels, cost and score, and the right column holds the
            // matching values, the price and the level's score.
            scoreLeft = Text3D.CreateText(moneyView.GetCurrentRect, costString + ":\r\n " + scoreString + ":");
            scoreLeft.Transform3D.parent = moneyView.Transform3D;
            scoreLeft.Anchor = TextAnchor.MiddleRight;
            scoreLeft.Alignment = TextAlignment.Right;
            scoreRight = Text3D.CreateText(moneyView.GetCurrentRect, " $" + GUIMain.GetFormatValue(scoreGrades) + "\r\n $" + 
                         GUIMain.GetFormatValue(Level.instance.levelScore));
            scoreRight.Transform3D.parent = moneyView.Transform3D;
            scoreRight.Anchor = TextAnchor.MiddleLeft;
            scoreRight.Alignment = TextAlignment.Left;

            // The detector is made once and reused by later Create calls, so its handlers are
            // attached only once.
            if (swipe == null)
            {
                // The swipe zone spans the full width, from 58/384 to 163/384 of the screen
                // height; on a 768-pixel screen that is y = 116 with a height of 210.
                swipe = new SwipeDetector(new Rect(0, Screen.height * 58f/384f, Screen.width, Screen.height * 105f/384f));
                swipe.OnSwipe += OnSwiping;
                swipe.OnRelease += OnRelease;
                swipe.SwipeLenght = 50f;
            }

            // The info mode starts at the chosen turret and snaps the views there at once, with no
            // easing; for example, with turret 2 and a width of 1024, swipeTo.x = -2048 and view 2
            // lands at 512+2048-2048 = 512.
            if (state == State.TurretInfoMenu)
            {
                swipe.Enable = true;
                swipeTo = Vector2.zero;
                swipeTo += new Vector2(-currentTurret * Screen.width, 0);

                foreach (IUITransform obj in startPositions.Keys)
                {
                    obj.ScreenPosition = startPositions[obj] + swipeTo;
                }
                currentSwipe = Vector2.zero;
                SetInfoForTurret(currentTurret);      
            }

            else
                swipe.Enable = false;

            // Enabling the component starts Update, which animates the swipe.
            create = true;
            enabled = true;    
        }
    }

    //установка информации о турели
    void SetInfoForTurret(int idx)
    {
        // This only acts in the info mode: it changes currentTurret, then refreshes the title, the
        // description, the five values and the price panel for that cannon.
        if (state == State.TurretInfoMenu)
        {
            Debug.Log("idx = " + idx);
            currentTurret = idx;

            topText.Text = TurretsLogic.instance.cannons[currentTurret].viewName;
            infoText.SetTextToRect(description[currentTurret], infoText.ScreenRect);

            TurretParent tp = TurretsLogic.instance.cannons[currentTurret];

            string[] valStats = new string[]{ tp.lifeMax.ToString(), tp.damage.ToString(), tp.range.ToString(), 
                                        tp.energyMax.ToString(), 
                                       "$" + tp.upgrade.ScorePrice + " (" + teslarString + " " + tp.upgrade.TeslarsPrice + ")" };


            for (int i = 0; i < valueText.Length; i++)
            {
                valueText[i].Text = valStats[i];
            }

            scoreGrades = TurretsLogic.instance.cannons[currentTurret].upgrade.ScorePrice;
            teslarsGrades = BuyAble.GetTeslarRound(TurretsLogic.instance.cannons[currentTurret].upgrade.TeslarsPrice);

            // Dollars are shown if the score covers the price, otherwise teslars if they are
            // enough, otherwise dollars again; for example, a price of 500 with a score of 300 and
            // 5 teslars against a teslar price of 3 shows teslars.
            if (scoreGrades <= Level.instance.levelScore)
            {
                scoreRight.SetTextToRect(" $" + GUIMain.GetFormatValue(scoreGrades) + "\r\n $" +
                                   GUIMain.GetFormatValue(Level.instance.levelScore), scoreRight.ScreenRect);
                scoreLeft.SetTextToRect(costString + ":\r\n " + scoreString + ":", scoreLeft.ScreenRect);
            }

            else if (teslarsGrades <= Level.instance.levelTeslars)
            {
                scoreRight.SetTextToRect(" " + GUIMain.GetFormatValue(teslarsGrades) + " " + Localization.GetCommonString("teslars") +
                                        "\r\n " + GUIMain.GetFormatValue((Level.instance.levelTeslars)),
                                        scoreRight.ScreenRect);
                scoreLeft.SetTextToRect(costString + ":\r\n " + Localization.GetCommonString("teslars") + ":", scoreLeft.ScreenRect);
            }

            else
            {
                scoreRight.SetTextToRect(" $" + GUIMain.GetFormatValue(scoreGrades) + "\r\n $" +
                         GUIMain.GetFormatValue(Level.instance.levelScore), scoreRight.ScreenRect);
                scoreLeft.SetTextToRect(costString + ":\r\n " + scoreString + ":", scoreLeft.ScreenRect);
            }
        }
    }

    /// <summary>
    /// Moves only the turret views by the drag delta and adds the delta to currentSwipe.
    /// </summary>
    void OnSwiping(Vector2 dir)
    {
        // Dragging right at the first turret (swipeTo.x >= 0) or left at the last turret adds
        // resistance to the drag.
        if (currentSwipe.x > 0 && swipeTo.x >= 0 || currentSwipe.x < 0 &&
            swipeTo.x <= -Screen.width * (turretView.Length-1))
        {
            // The delta is halved and scaled by the unused share of the screen; for example, with
            // a width of 1000 and currentSwipe.x = 200, the factor is 0.5*0.8 = 0.4, so a 10-pixel
            // move becomes 4.
            dir = new Vector2(0.5f * dir.x * (1 - Mathf.Abs(currentSwipe.x / Screen.width)), 0);
        }

        for (int i = 0; i < turretView.Length; i++)
        {
            turretView[i].ScreenPosition += new Vector2(dir.x, 0);
        }

        currentSwipe += dir;

    }

    /// <summary>
    /// Decides on release whether to step to a neighbour turret by changing swipeTo by one screen
    /// width; Update then animates the views there.
    /// </summary>
    void OnRelease(Vector2 last)
    {
        //основной свайп
        if (Mathf.Abs(last.x) > swipe.SwipeLenght)
        {
            // A fast flick, where |last.x| is above SwipeLenght, counts in its own direction;
            // CheckSwipe passes only when that direction matches currentSwipe's sign, so both
            // signs agree.
            if (CheckSwipe(Mathf.Sign(last.x)))
            {
                swipeTo += new Vector2(Mathf.Sign(currentSwipe.x) * Screen.width, 0);
                // Moving right shows the previous turret; for example, at turret 2 with swipeTo.x
                // = -2048, a right swipe gives -1024 and turret 1.
                SetInfoForTurret(currentTurret - (int)Mathf.Sign(last.x));

            }
        }

        //большой вялый свайп
        else if (Mathf.Abs(currentSwipe.x) > Screen.width * 0.5f && CheckSwipe(Mathf.Sign(currentSwipe.x)))
        {
            swipeTo += new Vector2(Mathf.Sign(currentSwipe.x) * Screen.width, 0);
            SetInfoForTurret(currentTurret - (int)Mathf.Sign(currentSwipe.x));

        }
        Debug.Log("swipe to = " + swipeTo);
    }

    /// <summary>
    /// Returns true only when dir has the same sign as the drag and a turret exists that way: to
    /// the right while swipeTo.x &lt; 0, to the left while swipeTo.x &gt; -(n-1) screen widths.
    /// </summary>
    bool CheckSwipe(float dir)
    {
        Debug.Log("swipe to x = " + swipeTo.x);
        if (Mathf.Sign(dir) == Mathf.Sign(currentSwipe.x))
        {
            if (dir > 0)
            {
                if (swipeTo.x < 0)
                    return true;
                else
                    return false;
            }

            else
            {
                if (swipeTo.x > -Screen.width * (turretView.Length - 1))
                    return true;
                else
                    return false;
            }
        }
        else
            return false;
    }

    /// <summary>
    /// When not dragging, each frame moves every view a fraction SpeedSwiping*deltaTime of the way
    /// to its start position plus swipeTo and decays currentSwipe; create is tested first, so swipe
    /// is read only after Create has made it.
    /// </summary>
    void Update()
    {
        if (create && !swipe.IsSwiping && swipe.Enable)
        {
            foreach (IUITransform obj in startPositions.Keys)
            {
                obj.ScreenPosition = Vector2.Lerp(obj.ScreenPosition, startPositions[obj] +
                                     swipeTo, SwipeDetector.SpeedSwiping * Time.deltaTime);
            }
            currentSwipe = Vector2.Lerp(currentSwipe, Vector2.zero, SwipeDetector.SpeedSwiping * Time.deltaTime);
        }
    }

    //функция продажи турелей
    void Sell(int idx)
    {
        DisableButtons();
        YesNoWindow.instance.Create((obj) =>
            {
                currentSlot.Sell();
                BlackScreen.SwitchScreens(0.5f, () =>
                    {
                        DestroyElements();
                        TransitionMenuTW2.instanse.Create(TransitionMenuTW2.State.OutGame);
                    }, 0.5f);
            },
        (obj) =>
            {
                ActivateButtons();
            },
        sellTurretString);
    }
    
    /// <summary>
    /// Runs from Create in the upgrade mode and as TurretBuy's callback after a purchase; when
    /// coming from the info mode it removes the info planes, hides every turret view but the
    /// current one, stops swiping and switches the state.
    /// </summary>
    void CreateUpgradeController()
    {
        if (state == State.TurretInfoMenu)
        {
            turretInfoLeft.Remove();
            for (int i = 0; i < turretInfoStats.Length; i++)
            {
                turretInfoStats[i].Remove();
            }
            for (int i = 0; i < turretView.Length; i++)
            {
                if (currentTurret != i)
                    turretView[i].Visible = false;
            }
            swipe.Enable = false;
        }
        state = State.UpgradeMenu;
        // Rows stack below the turret picture at 0.9 of the plane height, so neighbours overlap;
        // for example, planes 100 high are placed 90 apart.
        controllers = new TurretUpgradePlaneController[currentSlot.turretGrades.Length];
        
        float backPlaneTexHeight = backPlaneTex.height * TextureSelector.ScaleTextureSize.y;
        float step = 0.9f;
        for (int i = 0; i < controllers.Length; i++)
        {
            controllers[i] = new TurretUpgradePlaneController(new Vector2(Screen.width * 0.5f, turretView[0].ScreenPosition.y +
                turretView[0].Height * 0.5f + i * step * backPlaneTexHeight + backPlaneTexHeight * 0.5f), backPlaneTex,
                forePlaneTex, potentialPlaneTex, newStartTex, newEndTex, newMidTex, minusTex, plusTex, helpTex, currentSlot.turretGrades[i],
                UICamera.distanseUI + buttonDistanse, transform);
        }
    }

    /// <summary>
    /// Removes the shared views, then the rows or info planes for the current state, clears create,
    /// stops Update and swiping and unloads the textures; it must run before Create can build
    /// again.
    /// </summary>
    public override void DestroyElements()
    {
        if (create)
        {
            background.Remove();
            for (int i = 0; i < turretView.Length; i++)
            {
                turretView[i].Remove();
            }
            backButton.Remove();
            nextButton.Remove();
            moneyView.Remove();
            top.Remove();
            if (state == State.UpgradeMenu)
            {
                for (int i = 0; i < controllers.Length; i++)
                {
                    controllers[i].Remove();
                }
            }

            else
            {
                turretInfoLeft.Remove();
                for (int i = 0; i < turretInfoStats.Length; i++)
                    turretInfoStats[i].Remove();
            }
            create = false;
            enabled = false;
            swipe.Enable = false;
            UnLoadResources();
        }
    }

    /// <summary>
    /// Handler for the next button; its meaning follows the state and the price.
    /// </summary>
    void Buy(int idx)
    {
        if (state == State.UpgradeMenu)
        {
            // In the upgrade mode a positive sum buys the chosen grades, and a zero sum sells the
            // turret, matching the "sell" label set by RecalcSumm.
            if (scoreGrades > 0)
            {
                TurretUpgradesBuy tub = new TurretUpgradesBuy(scoreGrades, teslarsGrades, controllers);
                tub.Description = buyUpgradesString;
                // If the score is enough the purchase goes through at once and the buttons are
                // unlocked; otherwise a popup gets callbacks to unlock the buttons, tear down and
                // rebuild this menu.
                if (tub.IsBuyAble(BuyAble.Moneta.Score) == BuyAble.BuyResult.AllowToBuy)
                {
                    tub.BuyThis(BuyAble.Moneta.Score);
                    ActivateButtons();
                }
                else
                {
                    DisableButtons();
                    PopoutTeslarScoreTW.instanse.Create(ActivateButtons, DestroyElements, tub, true, Create);
                }
            }
            else
                Sell(0);
        }
            
        else
        {
            // In the info mode TurretBuy receives the cannon's prices, slot and index, with
            // CreateUpgradeController as the callback that follows the purchase.
            TurretBuy tb = new TurretBuy(
            TurretsLogic.instance.cannons[currentTurret].upgrade.ScorePrice, 
            TurretsLogic.instance.cannons[currentTurret].upgrade.TeslarsPrice,
            currentSlot,
            currentTurret,
            CreateUpgradeController);
            tb.Description = turretBuyString;
            if (tb.IsBuyAble(BuyAble.Moneta.Score) == BuyAble.BuyResult.AllowToBuy)
            {
                tb.BuyThis(BuyAble.Moneta.Score);
            }
            else
            {
                DisableButtons();
                PopoutTeslarScoreTW.instanse.Create(ActivateButtons, DestroyElements, tb, true, Create);
            }
        }
    }


    /// <summary>
    /// Public so that popups can unlock the menu; in the upgrade mode each row's buttons are
    /// unlocked too.
    /// </summary>
    public void ActivateButtons()
    {
        backButton.Enabled =  nextButton.Enabled = true;
        if (state == State.UpgradeMenu)
        {
            for (int i = 0; i < controllers.Length; i++)
            {
                controllers[i].ActiveButtons();
            }
        }

    }
    
    /// <summary>
    /// Locks the back and next buttons and, in the upgrade mode, every row, while a popup or dialog
    /// is open.
    /// </summary>
    public void DisableButtons()
    {
        backButton.Enabled =  nextButton.Enabled = false;
        if (state == State.UpgradeMenu)
        {
            for (int i = 0; i < controllers.Length; i++)
            {
                controllers[i].DisableButtons();
            }
        }

    }

    /// <summary>
    /// Only the back button is locked, so it can't be pressed twice during the fade; the upgrade
    /// mode returns to TransitionMenuTW2, and the info mode to TurretMenuTW for this slot.
    /// </summary>
    void Back(int idx)    //вызывается при нажатии кнопки возврата (в любой момент)
    {
        backButton.Enabled = false;
        if (state == State.UpgradeMenu)
        {
            BlackScreen.SwitchScreens(0.5f, () =>
                {
                    DestroyElements();
                    TransitionMenuTW2.instanse.Create(TransitionMenuTW2.State.OutGame);
                }, 0.5f);
        }

        else
        {
            BlackScreen.SwitchScreens(0.5f, () =>
            {
                DestroyElements();
                TurretMenuTW.instanse.Create((int)currentSlot.numOfSlot - 1);
            }, 0.5f);
        }

    }




    /// <summary>
    /// In the upgrade mode it sums each row's score and rounded teslar cost; in the info mode both
    /// prices stay at zero. For example, rows of 100 and 250 give 350 and the label "buy", while
    /// all-zero rows give "sell".
    /// </summary>
    public void RecalcSumm()
    {
        if (create)
        {
            scoreGrades = 0;
            teslarsGrades = 0;
            if (state == State.UpgradeMenu)
            {
                for (int i = 0; i < controllers.Length; i++)
                {
                    scoreGrades += controllers[i].currentScore;
                    teslarsGrades += BuyAble.GetTeslarRound(controllers[i].currentTeslar);
                }
            }

            if (state == State.TurretInfoMenu || (state == State.UpgradeMenu && scoreGrades > 0))
            {
                buyText.Text = buyString;
            }

            else
            {
                buyText.Text = sellString;
            }

            // This uses the same dollar-or-teslar choice as SetInfoForTurret.
            if (scoreGrades <= Level.instance.levelScore)
            {
                scoreRight.SetTextToRect(" $" + GUIMain.GetFormatValue(scoreGrades) + "\r\n $" +
                                   GUIMain.GetFormatValue(Level.instance.levelScore), scoreRight.ScreenRect);
                scoreLeft.SetTextToRect(costString + ":\r\n " + scoreString + ":", scoreLeft.ScreenRect);
            }

            else if (teslarsGrades <= Level.instance.levelTeslars)
            {
                scoreRight.SetTextToRect(" " + GUIMain.GetFormatValue(teslarsGrades) + " " + Localization.GetCommonString("teslars") +
                                        "\r\n " + GUIMain.GetFormatValue((Level.instance.levelTeslars)),

                                        scoreRight.ScreenRect);
                scoreLeft.SetTextToRect(costString + ":\r\n " + Localization.GetCommonString("teslars") + ":", scoreLeft.ScreenRect);
            }

            else
            {
                scoreRight.SetTextToRect(" $" + GUIMain.GetFormatValue(scoreGrades) + "\r\n $" +
                            GUIMain.GetFormatValue(Level.instance.levelScore), scoreRight.ScreenRect);
                scoreLeft.SetTextToRect(costString + ":\r\n " + scoreString + ":", scoreLeft.ScreenRect);
            }
        }
    }

    /// <summary>
    /// Moves the rect right by 45% of its width and widens it to 95%; for example, a width of 200
    /// gives x+90 and a width of 190.
    /// </summary>
    Rect GetValueRect(Rect rect)
    {
        return new Rect(rect.x + rect.width * 0.45f, rect.y, rect.width * 0.95f, rect.height);
    }

    /// <summary>
    /// Guarded by isResourceLoaded; every path is under the current TextureSelector.TextureFolder,
    /// and the turret pictures depend on state, so state must be set before the first call.
    /// </summary>
    public void LoadResources()
    {
        if (!isResourceLoaded)
        {
            backgroundTex = Resources.Load(TextureSelector.FoneLoad("fon", "Fones")) as Texture2D;
            forePlaneTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTurretMenu/TurretUpgradeMenu/foreTW")
                           as Texture2D;
            backPlaneTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTurretMenu/TurretUpgradeMenu/backTW")
                           as Texture2D;
            potentialPlaneTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTurretMenu/TurretUpgradeMenu/potentialTW")
                           as Texture2D;
            newEndTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTurretMenu/TurretUpgradeMenu/newEnd") as Texture2D;
            newStartTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTurretMenu/TurretUpgradeMenu/newStart") as Texture2D;
            newMidTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTurretMenu/TurretUpgradeMenu/newMid") as Texture2D;

            buttonTex = new Texture2D[2];
            buttonTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_blueBig") as Texture2D;
            buttonTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_orangeBig2") as Texture2D;

            helpTex = new Texture2D[2];
            helpTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Common/transparent") as Texture2D;
            helpTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTurretMenu/TurretUpgradeMenu/butHelp") as Texture2D;

            plusTex = new Texture2D[2];
            plusTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Common/transparent") as Texture2D;
            plusTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTurretMenu/TurretUpgradeMenu/butPlus") as Texture2D;

            minusTex = new Texture2D[2];
            minusTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Common/transparent") as Texture2D;
            minusTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTurretMenu/TurretUpgradeMenu/butMinus") as Texture2D;
            Debug.Log("Stata = " + state + " slot  = " + currentSlot + " index  = " + currentTurret);
            // The info mode loads one picture per cannon, named by its turretName; the upgrade
            // mode loads only pathTex.
            if (state == State.TurretInfoMenu)
            {
                turretTex = new Texture2D[TurretsLogic.instance.cannons.Length];
                for (int i = 0; i < turretTex.Length; i++)
                {
                    turretTex[i] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTurretMenu/TurretUpgradeMenu/" + TurretsLogic.instance.cannons[i].turretName)
                                   as Texture2D;
                }
            }

            else
            {
                turretTex = new Texture2D[1];
                turretTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTurretMenu/TurretUpgradeMenu/" + pathTex)
                   as Texture2D;
            }
                              

            moneyTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTurretMenu/TurretUpgradeMenu/planeMoney") as Texture2D;
            topTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Fones/fonTop") as Texture2D;

            turretInfoLeftTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTurretMenu/TurretUpgradeMenu/turretInfoPlane")
                                as Texture2D;
            turretInfoStatsTex = new Texture2D[3];
            turretInfoStatsTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTurretMenu/TurretUpgradeMenu/turretInfoTop")
                                    as Texture2D;
            turretInfoStatsTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTurretMenu/TurretUpgradeMenu/turretInfoMid")
                                    as Texture2D;
            turretInfoStatsTex[2] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTurretMenu/TurretUpgradeMenu/turretInfoBot")
                                    as Texture2D;
            isResourceLoaded = true;
        }
    }

    /// <summary>
    /// Unloads every texture that LoadResources loaded for the current mode and clears the
    /// references, so the next Create loads them again.
    /// </summary>
    public void UnLoadResources()
    {
        if (isResourceLoaded)
        {
            Resources.UnloadAsset(backgroundTex);
            Resources.UnloadAsset(newStartTex);
            Resources.UnloadAsset(newEndTex);
            Resources.UnloadAsset(newMidTex);
            Resources.UnloadAsset(forePlaneTex);
            Resources.UnloadAsset(backPlaneTex);
            Resources.UnloadAsset(potentialPlaneTex);
            Resources.UnloadAsset(moneyTex);
            Resources.UnloadAsset(minusTex[0]);
            Resources.UnloadAsset(minusTex[1]);
            minusTex = null;
            Resources.UnloadAsset(plusTex[0]);
            Resources.UnloadAsset(plusTex[1]);
            plusTex = null;
            Resources.UnloadAsset(helpTex[0]);
            Resources.UnloadAsset(helpTex[1]);
            helpTex = null;


            for (int i = 0; i < turretTex.Length; i++)
            {
                Resources.UnloadAsset(turretTex[i]);
            }
            Resources.UnloadAsset(topTex);
            Resources.UnloadAsset(turretInfoLeftTex);
            turretInfoLeftTex = null;
            Resources.UnloadAsset(turretInfoStatsTex[0]);
            Resources.UnloadAsset(turretInfoStatsTex[1]);
            Resources.UnloadAsset(turretInfoStatsTex[2]);
            turretTex = turretInfoStatsTex = null;
            topTex = null;
            backgroundTex = moneyTex = forePlaneTex = backPlaneTex = potentialPlaneTex = null;
            isResourceLoaded = false;
        }
    }

    public bool IsResourcesLoaded
    {
        get
        {
            return isResourceLoaded;
        }
    }

    /// <summary>
    /// Rereads all strings only on the first call or after a language change; texts that already
    /// exist are not updated here.
    /// </summary>
    public void DoLocalize()
    {
        if (!isLocalized || curLanguage != Localization.GetLanguage)
        {
            costString = Localization.GetString("TurretUpgradeMenu", "cost");
            lifeString = Localization.GetString("TurretUpgradeMenu", "life");
            energyString = Localization.GetString("TurretUpgradeMenu", "energy");
            rangeString = Localization.GetString("TurretUpgradeMenu", "range");
            damageString = Localization.GetString("TurretUpgradeMenu", "damage");
            topName = Localization.GetString("TurretUpgradeMenu", "topName");
            turretBuyString = Localization.GetString("TurretUpgradeMenu", "turretBuy");
            buyUpgradesString = Localization.GetString("TurretUpgradeMenu", "buyUpgrades");
            sellTurretString = Localization.GetString("TurretUpgradeMenu", "sellTurret");

            scoreString = Localization.GetCommonString("score");
            teslarString = Localization.GetCommonString("teslars");
            buyString = Localization.GetCommonString("buy");
            sellString = Localization.GetCommonString("sell");
            back = Localization.GetCommonString("back");
            CannonSlotScript[] slots = TurretsLogic.instance.slots;
            // For each grade index of currentSlot, the same localized upgrade name is written into
            // the grade entries of the first two slots.
            for (int i = 0; i < currentSlot.turretGrades.Length; i++)
            {
                slots[0].turretGrades[i].iconText = slots[1].turretGrades[i].iconText =
                    Localization.GetString("TurretUpgrades", currentSlot.turretGrades[i].upgradeName);
            }

            // One description per cannon, looked up by the name of the cannon's upgrade.
            description = new string[TurretsLogic.instance.cannons.Length];
            for (int i = 0; i < description.Length; i++)
            {
                description[i] = Localization.GetString("TurretUpgradeMenu", TurretsLogic.instance.cannons[i].upgrade.upgradeName);
            }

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

    /// <summary>
    /// The language of the last DoLocalize, or None before the first call.
    /// </summary>
    public Localization.Languages CurrentLanguage
    {
        get
        {
            return curLanguage;
        }
    }
}
