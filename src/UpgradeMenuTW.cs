/*
 * Builds and runs an upgrade shop screen. A row of upgrade tiles scrolls sideways by swipe and
 * shows one category: active, passive, or one of two turret sets. An info panel shows the selected
 * upgrade's name, description, next level and price, and a research button buys that level. Create
 * loads textures and localized strings, lays out the fixed controls, then calls SwitchType, which
 * rebuilds the tiles from the chosen Upgrade array and stores each tile's rest position in
 * backDict. Swipe callbacks move tiles live, Select sets an offset that Update eases toward, and
 * HighlightGradeByIndex keeps `selected`, textures and the panel in step. DestroyElements tears
 * everything down and unloads textures, so Create must run again before reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeMenuTW : MenuParentNew, ITextureLoadable, ILocalized
{
    /// <summary>
    /// Static handle assigned in Awake; the last instance to wake overwrites it.
    /// </summary>
    public static UpgradeMenuTW instanse;
    private Texture2D backgroundTex, glassTex, topTex;
    /// <summary>
    /// The icon arrays hold two textures per upgrade. Entry 2*i is shown on an unselected tile and
    /// entry 2*i+1 on the selected tile. researchButtonTex holds five states: 0 and 1 normal and
    /// pressed, 2 at max level, 3 and 4 when the score price is affordable.
    /// </summary>
    private Texture2D[] buttonTex, researchButtonTex, upgradeTex, upgradeIconActiveTex, upgradeIconPassiveTex;

    private UIPlaneAcceleratable background;
    private GUIPlaneController infoGrade;
    private GUIPlaneController top;
    private UIButtonPressAble backButton;
    private UIButtonPressAble researchButton;
    private UIButtonPressAble activeButton;
    private UIButtonPressAble passiveButton;
    private UIButtonPressAble[] upgradeButtons;
    private UIButtonPressAble[] upgradeIcons;
    Text3D[] upgradeButtonsText;
    /// <summary>
    /// Font sizes for the info panel header and description; the Wide variants are used when
    /// TextureSelector.IsWideScreen is true.
    /// </summary>
    public int descrHeaderTextSize, descrHeaderTextSizeWide, descrTextSize, descrTextSizeWide;
    public Upgrade[] activeGrades;
    public Upgrade[] passiveGrades;
    public Upgrade[] turret0;
    public Upgrade[] turret1;
    /// <summary>
    /// Points at whichever of the four public arrays SwitchType chose. Its order matches the tile
    /// arrays and `selected` indexes into it.
    /// </summary>
    Upgrade[] currentTypeGrades;
    /// <summary>
    /// Horizontal offset added to every tile's rest position. Select sets it so that the chosen
    /// tile settles at screen centre.
    /// </summary>
    Vector2 toSwipe = Vector2.zero;
    /// <summary>
    /// Drag distance summed since the last release; OnRelease resets it to zero.
    /// </summary>
    Vector2 currentSwipe = Vector2.zero;
    /// <summary>
    /// Fraction of screen width a drag must exceed before it counts as a swipe rather than a tap.
    /// On a 1024-wide screen that is 20.48 pixels.
    /// </summary>
    float koefMove = 0.02f;
    SwipeDetector swipe;
    int selected;
    /// <summary>
    /// Set by a tile's touch-down callback. It is cleared once a drag passes the koefMove
    /// threshold, so OnRelease can tell whether the tile's own click will do the selecting.
    /// </summary>
    bool touched = false;
    /// <summary>
    /// Rest position of each tile as created by SwitchType, keyed by the tile itself; Update pulls
    /// tiles toward this plus toSwipe.
    /// </summary>
    Dictionary<UIButtonPressAble, Vector2> backDict;

    Type type;
    Localization.Languages curLanguage = Localization.Languages.None;


    bool isLocalized = false;
    string back, topName, upgradeString, activeString, passiveString, costString, levelString, maxString, tslrsString;

    Text3D levelText, priceText, nameText, descrText, topText, upgradeText, backText;
    Text3D activeText, passiveText;
    /// <summary>
    /// Gate checked by Select. It is false until the fixed controls exist and during the purchase
    /// animation or while the popup has disabled the screen.
    /// </summary>
    bool allowSelect = false;
    /// <summary>
    /// The upgrade pulse grows the tile to 1.4 times its size over half of scaleTime, then shrinks
    /// it back over scaleTime.
    /// </summary>
    float scaleIcon = 1.4f;
    float scaleTime = 0.2f;

    void Awake()
    {
        instanse = this;
    }

    /// <summary>
    /// The parameterless entry point opens the passive category.
    /// </summary>
    public override void Create()
    {
        Create(Type.Passive);
    }

    public void Create(Type type)
    {
        // Calls made while the screen is already built do nothing, so Create(type) on an open menu
        // does not change the category; use SwitchType for that.
        if (!create)
        {
            // Textures and strings must be ready first, because every size below is read from
            // texture dimensions and every label from the localized fields.
            LoadResources();
            DoLocalize();
            
            GUIMain.SetScreenSettings(GUIMain.Screens.UpgradeMenu);
            // At 1.25 times the screen size and centred, the background reaches an eighth of the
            // screen's width and height past each edge.
            background = UIPlaneAcceleratable.Create(new Rect(Screen.width * 0.5f, Screen.height * 0.5f, Screen.width * 1.25f, Screen.height * 1.25f),
                                     backgroundTex, this, true);
            background.Transform3D.parent = transform;
            background.Z = UICamera.distanseUI + backDistanse;
            background.Mat = UICamera.GetMaterialByType(UICamera.MaterialType.TextureOnly);



            // Positions use fractions of a reference resolution. Here the bar's top edge sits
            // 14/1536 of the screen height below the top, which is exactly 14 pixels on a
            // 1536-high screen.
            float heightTop = topTex.height * TextureSelector.ScaleTextureSize.y;
            top = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, heightTop * 0.5f + 14.0f / 1536.0f * Screen.height, topTex.width * TextureSelector.ScaleTextureSize.x, heightTop), topTex);
            top.Transform3D.parent = transform;
            top.Z = background.Z - 1.0f;
            topText = Text3D.CreateText(top.GetCurrentRect, topName, TextureSelector.TopSize);
            topText.Transform3D.parent = top.Transform3D;

            // Back button size follows its texture scaled by the selector factors. Wide screens
            // apply the extra ScaleIPhone factor.
            float scaleX = buttonTex[0].width * TextureSelector.ScaleTextureSize.x * TextureSelector.WidthPercent;
            float scaleY = buttonTex[0].height * TextureSelector.ScaleTextureSize.y;
            if (TextureSelector.IsWideScreen)
            {
                scaleX *= TextureSelector.ScaleIPhone.x;
                scaleY *= TextureSelector.ScaleIPhone.y;
            }
            // The rect position is the button centre. Adding half the size keeps the left edge
            // 35/1024 of the width from the left and the bottom edge 34/1536 of the height above
            // the bottom.
            backButton = UIButtonPressAble.Create(new Rect(35.0f / 1024.0f * Screen.width + scaleX * 0.5f, Screen.height - 34.0f / 1536.0f * Screen.height - scaleY * 0.5f, scaleX, scaleY),
                                                  buttonTex[0], Back, buttonTex[1], true);
            backButton.Transform3D.parent = transform;
            backButton.Z = UICamera.distanseUI + buttonDistanse;
            backText = Text3D.CreateText(backButton.GetCurrentRect, back, TextureSelector.ButtonFontSize);
            backText.Transform3D.parent = backButton.transform;

            // The active tab is centred at 65% of the width and the passive tab at 35%. On
            // non-wide screens both are pulled 4% of the width toward the middle. They sit 60/1536
            // of the height below the top bar, and wide screens enlarge them by ScaleIPhone times
            // 1.1.
            activeButton = UIButtonPressAble.Create(new Rect(Screen.width * 0.65f - (!TextureSelector.IsWideScreen ? Screen.width * 0.04f : 0.0f), top.ScreenPosition.y + top.Height * 0.5f + 60.0f / 1536.0f * Screen.height + buttonTex[0].height * 0.5f * TextureSelector.ScaleTextureSize.y,
                                      buttonTex[0].width * TextureSelector.ScaleTextureSize.x * (TextureSelector.IsWideScreen ? TextureSelector.ScaleIPhone.x * 1.1f : 1.0f), buttonTex[0].height * TextureSelector.ScaleTextureSize.y * (TextureSelector.IsWideScreen ? TextureSelector.ScaleIPhone.y * 1.1f : 1.0f)),
                                      buttonTex[0], (obj) =>
                {
                    SwitchType(Type.Active);
                }, buttonTex[1]);
            activeButton.Transform3D.parent = transform;
            activeButton.Z = UICamera.distanseUI + buttonDistanse;
            // Tab touches play no touch-down sound here.
            activeButton.SetPlaySoundTouchDown(false);
            activeText = Text3D.CreateText(activeButton.GetCurrentRect, activeString, TextureSelector.CurrentFont, TextureSelector.CurrentFontStyle, TextureSelector.IsWideScreen ? 80 : CurrentDeviceScreenFontSize);
            activeText.Transform3D.parent = activeButton.Transform3D;


            // Shares the active tab's y so the two tabs form one row.
            passiveButton = UIButtonPressAble.Create(new Rect(Screen.width * 0.35f + (!TextureSelector.IsWideScreen ? Screen.width * 0.04f : 0.0f), activeButton.ScreenPosition.y,
                                     buttonTex[0].width * TextureSelector.ScaleTextureSize.x * (TextureSelector.IsWideScreen ? TextureSelector.ScaleIPhone.x * 1.1f : 1.0f), buttonTex[0].height * TextureSelector.ScaleTextureSize.y * (TextureSelector.IsWideScreen ? TextureSelector.ScaleIPhone.y * 1.1f : 1.0f)),
                                      buttonTex[0], (obj) =>
                {
                    SwitchType(Type.Passive);
                }, buttonTex[1]);
            passiveButton.Transform3D.parent = transform;
            passiveButton.Z = UICamera.distanseUI + buttonDistanse;
            passiveButton.SetPlaySoundTouchDown(false);
            passiveText = Text3D.CreateText(passiveButton.GetCurrentRect, passiveString, TextureSelector.CurrentFont, TextureSelector.CurrentFontStyle, TextureSelector.IsWideScreen ? 80 : CurrentDeviceScreenFontSize);
            passiveText.Transform3D.parent = passiveButton.Transform3D;

            // The panel's centre y leaves one tile height plus 60/1024 of the screen height under
            // the tabs, which is the room SwitchType fills with the tile row.
            infoGrade = GUIPlaneController.Create(new Rect(Screen.width * 0.5f, activeButton.ScreenPosition.y + activeButton.Height * 0.5f + upgradeTex[0].height * TextureSelector.ScaleTextureSize.y + 60.0f / 1024.0f * Screen.height + glassTex.height * TextureSelector.ScaleTextureSize.y * 0.5f, glassTex.width * TextureSelector.ScaleTextureSize.x, glassTex.height * TextureSelector.ScaleTextureSize.y), glassTex);
            infoGrade.Transform3D.parent = transform;
            infoGrade.Z = UICamera.distanseUI + buttonDistanse * 0.5f;
            // The research button sits 0.38 of the panel height below the panel centre, inside the
            // panel's lower part.
            researchButton = UIButtonPressAble.Create(new Rect(Screen.width * 0.5f, infoGrade.ScreenPosition.y + infoGrade.Height * 0.38f, researchButtonTex[0].width * TextureSelector.ScaleTextureSize.x, researchButtonTex[0].height * TextureSelector.ScaleTextureSize.y),
                                      researchButtonTex[0], Research, researchButtonTex[1]);

            researchButton.Transform3D.parent = transform;
            researchButton.Z = UICamera.distanseUI + buttonDistanse;
            upgradeText = Text3D.CreateText(researchButton.GetCurrentRect, upgradeString);
            upgradeText.Transform3D.parent = researchButton.Transform3D;

            // Name, description, level and price rects are all placed relative to the panel rect.
            // They start empty and UpdateInfo fills them.
            nameText = Text3D.CreateText(new Rect(infoGrade.GetCurrentRect.x, infoGrade.GetCurrentRect.y - infoGrade.GetCurrentRect.height * 0.31f, infoGrade.GetCurrentRect.width * 0.8f, infoGrade.GetCurrentRect.height * 0.1f),
                                         string.Empty, LocalFont, TextureSelector.CurrentFontStyle, TextureSelector.IsWideScreen ? descrHeaderTextSizeWide : descrHeaderTextSize);
            nameText.Transform3D.parent = infoGrade.Transform3D;

            descrText = Text3D.CreateText(new Rect(infoGrade.GetCurrentRect.x - infoGrade.GetCurrentRect.width * 0.45f, infoGrade.GetCurrentRect.y - infoGrade.GetCurrentRect.height * 0.23f, infoGrade.GetCurrentRect.width * 0.90f, infoGrade.GetCurrentRect.height * 0.55f),
                                          string.Empty, LocalFont, TextureSelector.CurrentFontStyle, TextureSelector.IsWideScreen ? descrTextSizeWide : descrTextSize);
            descrText.Transform3D.parent = infoGrade.Transform3D;
            descrText.Anchor = TextAnchor.UpperLeft;
            descrText.Alignment = TextAlignment.Left;

            // Level and price share the research button's row at 0.38 of the panel height. The
            // level sits at the panel's left edge and the price just right of it.
            levelText = Text3D.CreateText(new Rect(infoGrade.GetCurrentRect.x - infoGrade.GetCurrentRect.width * 0.48f, infoGrade.GetCurrentRect.y + infoGrade.GetCurrentRect.height * 0.38f, infoGrade.GetCurrentRect.width * 0.1f, infoGrade.GetCurrentRect.height * 0.1f),
                                          string.Empty, TextureSelector.IsWideScreen ? 65 : 60);
            levelText.Transform3D.parent = infoGrade.Transform3D;
            levelText.Anchor = TextAnchor.MiddleLeft;

            priceText = Text3D.CreateText(new Rect(infoGrade.GetCurrentRect.x - infoGrade.GetCurrentRect.width * (TextureSelector.IsWideScreen ? 0.34f : 0.33f), infoGrade.GetCurrentRect.y + infoGrade.GetCurrentRect.height * 0.38f, infoGrade.GetCurrentRect.width * 0.25f, infoGrade.GetCurrentRect.height * 0.1f),
                                          string.Empty, TextureSelector.IsWideScreen ? 65 : 60);
            priceText.Anchor = TextAnchor.MiddleLeft;
            priceText.Transform3D.parent = infoGrade.Transform3D;

            passiveButton.OnPress(0);
            // Must be true before SwitchType, whose closing Select(2) is ignored while this flag
            // is false.
            allowSelect = true;
            // Builds the tile row; it needs activeButton to exist because the row is placed below
            // it.
            SwitchType(type);

            // The detector is created once and reused by later Create calls. Its area is a
            // full-width band exactly covering the tile row, so it reads the tiles just built.
            if (swipe == null)
            {
                swipe = new SwipeDetector(new Rect(0.0f, upgradeButtons[0].ScreenPosition.y - upgradeButtons[0].Height * 0.5f, Screen.width, upgradeButtons[0].Height));
                swipe.OnSwipe += OnSwipping;
                swipe.OnRelease += OnRelease;
                // A release whose last horizontal movement is below this value counts as a tap in
                // OnRelease.
                swipe.SwipeLenght = 5.0f;
            }
            swipe.Enable = true;
            MoneyInfo.instance.Create(new Vector2(Screen.width*0.625f,Screen.height*0.02f), buttonDistanse, true, false);
            create = true;

            // Runs after create is set because ResearchCheck does nothing while create is false.
            // The earlier call reached through SwitchType and UpdateInfo was therefore skipped.
            ResearchCheck();
            // Turns on Update, which eases the tiles toward their targets.
            enabled = true;
        }
    }

    /// <summary>
    /// Applies one drag step. The x of pointPosition is added as a movement to every tile, which
    /// follows the finger directly while Update's easing is paused.
    /// </summary>
    void OnSwipping(Vector2 pointPosition)
    {
        // Edge resistance: dragging right from the first tile or left from the last tile moves the
        // row at half speed, so a step of 10 moves it 5.
        if (selected == 0)
        {
            if (pointPosition.x > 0.0f)
            {
                pointPosition *= 0.5f;
            }
        }
        else if (selected == upgradeButtons.Length - 1)
        {
            if (pointPosition.x < 0.0f)
            {
                pointPosition *= 0.5f;
            }
        }

        for (int i = 0; i < upgradeButtons.Length; i++)
        {
            upgradeButtons[i].ScreenPosition += new Vector2(pointPosition.x, 0.0f);

        }
        currentSwipe += new Vector2(pointPosition.x, 0.0f);
        // Once the summed drag passes the threshold, the gesture is a swipe. Clearing touched and
        // disabling the tiles keeps the release from also firing a tile click.
        if (Mathf.Abs(currentSwipe.x) > Screen.width * koefMove)
        {
            touched = false;
            foreach (var upgrButton in upgradeButtons)
            {
                upgrButton.Enabled = false;
            }
        }



        // Finds the tile whose centre is nearest the screen's horizontal centre; the large
        // starting minDiff ensures the first tile is always taken.
        int centerIndex = -1;
        float minDiff = 100000.0f;
        for (int i = 0; i < upgradeButtons.Length; i++)
        {
            float dx = Mathf.Abs(upgradeButtons[i].ScreenPosition.x - Screen.width * 0.5f);
            if (dx < minDiff)
            {
                minDiff = dx;
                centerIndex = i;
            }
        }

        // While a swipe is under way, the tile passing the centre is highlighted live. A plain tap
        // is left to the tile's own click handler.
        if (!touched)
            HighlightGradeByIndex(centerIndex);
    }



    /// <summary>
    /// Settles the row after a swipe; last is the final horizontal movement reported by the
    /// detector.
    /// </summary>
    void OnRelease(Vector2 last)
    {
        currentSwipe = Vector2.zero;
        if (!touched)
        {
            int centerIndex = -1;
            float minDiff = 100000.0f;
            for (int i = 0; i < upgradeButtons.Length; i++)
            {
                float dx = Mathf.Abs(upgradeButtons[i].ScreenPosition.x - Screen.width * 0.5f);
                if (dx < minDiff)
                {
                    minDiff = dx;
                    centerIndex = i;
                }
            }

            if (centerIndex >= 0)
            {
                // A slow release selects whichever tile is nearest the centre.
                if (Mathf.Abs(last.x) < swipe.SwipeLenght)
                {
                    Select(centerIndex);
                }
                else
                {
                    // A fast release jumps from the centred tile against the flick's direction by
                    // last.x/100, truncated toward zero and capped at two tiles. With centerIndex
                    // 3 and last.x 150 the result is (int)(3 - 1.5) = 1. With last.x -350 the cap
                    // gives 3 + 2 = 5.
                    int idx = (int)(centerIndex - (Mathf.Abs(last.x / 100.0f) >= 2.0f ? 2.0f * Mathf.Sign(last.x) : last.x / 100.0f));
                    // Clamps the result into the tile range, so 5 becomes 4 when there are five
                    // tiles.
                    idx = idx < 0 ? 0 : (idx >= upgradeButtons.Length ? upgradeButtons.Length - 1 : idx);
                    Select(idx);
                }
            }


            // Re-enables the tiles that OnSwipping disabled once the drag passed the threshold.
            foreach (var upgrButton in upgradeButtons)
            {
                upgrButton.Enabled = true;
            }

        }
        // Cleared on every release so the next gesture starts as a possible tap.
        touched = false;
    }

    public override void DestroyElements()
    {
        if (create)
        {
            // Checked before teardown while the grade data is still in place.
            CheckGodAchievement();
            background.Remove();
            backButton.Remove();

            researchButton.Remove();

            infoGrade.Remove();

            activeButton.Remove();
            passiveButton.Remove();
            top.Remove();
            for (int i = 0; i < upgradeButtons.Length; i++)
            {
                upgradeIcons[i].Remove();
                upgradeButtons[i].Remove();
            }
            // Nulling the arrays stops the next SwitchType from trying to remove tiles that are
            // already gone.
            upgradeIcons = null;
            upgradeButtons = null;

            // Only disables the detector; the same detector is re-enabled by the next Create.
            allowSelect = swipe.Enable = false;
            MoneyInfo.instance.DestroyElements();
            create = false;
            enabled = false;
            // Textures are released last, after every element that draws them has been removed.
            UnLoadResources();
        }
    }

    /// <summary>
    /// Sends the God achievement event when passive upgrades 1, 4, 5, 6 and 7 are all at max level.
    /// It needs passiveGrades to have at least eight entries and sends again on every teardown
    /// while the condition holds.
    /// </summary>
    void CheckGodAchievement()
    {
        if(     passiveGrades[1].level == passiveGrades[1].maxLevel &&
                passiveGrades[4].level == passiveGrades[4].maxLevel &&
                passiveGrades[5].level == passiveGrades[5].maxLevel &&
                passiveGrades[6].level == passiveGrades[6].maxLevel &&
                passiveGrades[7].level == passiveGrades[7].maxLevel )
        {
            AchievmentMain.SendEvent(AchievmentMain.AchievementID.God, 1);
        }
    }


    /// <summary>
    /// Splits a centre-based rect into either its left three quarters or its right quarter. Both
    /// pieces start at the rect's top edge and are 80% of its height.
    /// </summary>
    Rect FindInfoPos(Rect rect, bool left)
    {
        return new Rect(left ? rect.x - rect.width * 0.5f : rect.x + rect.width * 0.25f, rect.y - rect.height * 0.5f, rect.width * (left ? 0.75f : 0.25f), rect.height * 0.8f);
    }

    /// <summary>
    /// Returns a full-width strip, a tenth of the rect's height, whose top lies 0.6 heights above
    /// the rect centre.
    /// </summary>
    Rect FindUpgradeNamePos(Rect rect)
    {
        return new Rect(rect.x - rect.width * 0.5f, rect.y - rect.height * 0.6f, rect.width, rect.height * 0.1f);
    }

    private string CheckText(string inText)
    {
        // Drops the first seven characters; an input shorter than seven characters makes Substring
        // throw.
        return inText.Substring(7);
    }

    void Back(int idx)
    {
        // Disabled at once so repeated taps during the 0.5 second fade cannot queue more
        // transitions.
        backButton.Enabled = false;
        SkinMenu.DoUpgradesForCurrentSkin();
        // Teardown and opening the transition menu both run inside the fade callback, so the swap
        // is hidden behind the black screen.
        BlackScreen.SwitchScreens(0.5f, () =>
        {
            DestroyElements();
            TransitionMenuTW2.instanse.Create(TransitionMenuTW2.State.OutGame);
        }, 0.5f);
    }

    /// <summary>
    /// Callback handed to the purchase popup to restore the screen. The tab of the current category
    /// stays disabled. For turret types neither case matches, so the tabs keep their states from
    /// SwitchType. Reselecting recentres the row, and UpdateInfo refreshes the price after a
    /// possible purchase.
    /// </summary>
    void ActivateButtons()
    {
        switch (type)
        {
            case Type.Active:
                activeButton.Enabled = false;
                passiveButton.Enabled = true;
                break;
            case Type.Passive:
                activeButton.Enabled = true;
                passiveButton.Enabled = false;
                break;
        }
        backButton.Enabled = true;
        researchButton.Enabled = true;
        Select(selected);
        UpdateInfo();

        for (int i = 0; i < upgradeButtons.Length; i++)
        {
            upgradeButtons[i].Enabled = true;
        }
        allowSelect = swipe.Enable = true;

    }

    /// <summary>
    /// Counterpart of ActivateButtons; it locks every control and the swipe while the popup is
    /// open.
    /// </summary>
    void DisableButtons()
    {
        backButton.Enabled = false;
        researchButton.Enabled = false;

        activeButton.Enabled = false;
        passiveButton.Enabled = false;

        for (int i = 0; i < upgradeButtons.Length; i++)
        {
            upgradeButtons[i].Enabled = false;
        }
        allowSelect = swipe.Enable = false;
    }

    void ResearchCheck()
    {
        if (create)
        {
            // Three button states: at max level it shows the disabled texture and stays off;
            // otherwise it is enabled, with the access textures when the score price is affordable
            // and the normal ones when it is not.
            if (currentTypeGrades[selected].level == currentTypeGrades[selected].maxLevel)
            {

                researchButton.Tex2d = researchButtonTex[2];

                researchButton.Enabled = false;
            }
            else
            {
                if (Level.instance.levelScore >= currentTypeGrades[selected].ScorePrice)
                {
                    // UnpressedTex2d is set as well so the button returns to the right texture
                    // after a press.
                    researchButton.Tex2d = researchButton.UnpressedTex2d = researchButtonTex[3];
                    researchButton.PressedTex2d = researchButtonTex[4];
                }
                else
                {
                    researchButton.Tex2d = researchButton.UnpressedTex2d = researchButtonTex[0];
                    researchButton.PressedTex2d = researchButtonTex[1];
                }
                researchButton.Enabled = true;
                Debug.Log("Here = " + selected);
            }
        }
    }

    /// <summary>
    /// Refreshes the panel for `selected`, then re-runs ResearchCheck so the button matches the
    /// shown price.
    /// </summary>
    void UpdateInfo()
    {
        nameText.SetTextToRect(currentTypeGrades[selected].iconText,nameText.ScreenRect);
        descrText.SetTextToRect(currentTypeGrades[selected].Description, descrText.ScreenRect);



        if (currentTypeGrades[selected].level == currentTypeGrades[selected].maxLevel)
        {
            levelText.Text = levelString + ": " + maxString;
            priceText.Visible = false;
        }
        else
        {
            // Shows the level the purchase would reach, so a grade at level 2 displays 3.
            levelText.Text = levelString + ": " + (currentTypeGrades[selected].level + 1).ToString();
            priceText.Visible = true;
            // The price shown is the score price if the score covers it, else the teslar price if
            // teslars cover it, else the score price. With a score of 50, a price of 80 and enough
            // teslars, the teslar price is shown.
            if (currentTypeGrades[selected].ScorePrice <= Level.instance.levelScore)
            {
                priceText.Text = costString + ": $" + currentTypeGrades[selected].ScorePrice;
            }
            else if (currentTypeGrades[selected].TeslarsPrice <= Level.instance.levelTeslars)
            {
                priceText.Text = costString + ": " + BuyAble.GetTeslarRound(currentTypeGrades[selected].TeslarsPrice) + " " + tslrsString;
            }
            else
            {
                priceText.Text = costString + ": $" + currentTypeGrades[selected].ScorePrice;
            }
        }

        ResearchCheck();
    }


    /// <summary>
    /// Research button handler. If the score price can be paid and the grade is not researching, it
    /// buys at once and plays the pulse. Otherwise, unless a yes/no window is already open, it
    /// locks the screen and opens the purchase popup with restore, teardown and rebuild callbacks.
    /// </summary>
    void Research(int idx)
    {
        if (currentTypeGrades[selected].IsBuyAble(BuyAble.Moneta.Score) == BuyAble.BuyResult.AllowToBuy)
        {
            if (!currentTypeGrades[selected].IsResearching)
            {
                currentTypeGrades[selected].BuyThis(BuyAble.Moneta.Score);
                AniUpgrade();
            }
            else if (!YesNoWindow.instance.IsOpen)
            {
                DisableButtons();
                PopoutTeslarScoreTW.instanse.Create(new System.Action(this.ActivateButtons), new System.Action(this.DestroyElements), (IBuyAble)this.currentTypeGrades[this.selected], true, new System.Action(this.Create));
            }
        }
        else if (!YesNoWindow.instance.IsOpen)
        {
            DisableButtons();
            // Only this branch also hands AniUpgrade to the popup; the researching branch above
            // does not.
            PopoutTeslarScoreTW.instanse.Create(new System.Action(this.ActivateButtons), new System.Action(this.DestroyElements), (IBuyAble)this.currentTypeGrades[this.selected], true, new System.Action(this.Create), new System.Action(this.AniUpgrade));
        }
    }

    /// <summary>
    /// The tile's starting size is captured first so the second stage returns it to exactly that
    /// size.
    /// </summary>
    void AniUpgrade()
    {
        float wStart = upgradeButtons[selected].Width;
        float hStart = upgradeButtons[selected].Height;
        // Selection and swipe stay locked until the shrink finishes, so `selected` in the
        // callbacks still names the upgraded tile.
        allowSelect = swipe.Enable = false;
        SoundTW.CreateSound(audioClips[1], false, audioClips[1].length);
        UIAnimation.SizeTo(upgradeButtons[selected], new Vector2(wStart * scaleIcon, hStart * scaleIcon), scaleTime * 0.5f, 0.0f, UIAnimation.GUIType.Normal, () => { }, () =>
        {
            UIAnimation.SizeTo(upgradeButtons[selected], new Vector2(wStart, hStart), scaleTime, scaleTime * 0.5f, UIAnimation.GUIType.Normal, () => { }, () =>
                {
                    // UpdateInfo re-runs ResearchCheck, which re-enables the research button
                    // unless the grade is now at max.
                    allowSelect = swipe.Enable = true;
                    UpdateInfo();
                    UpdateLevelNumber();
                });
        });
        // Releases the button visually and keeps it off while the animation runs.
        researchButton.OnRelease(0);
        researchButton.Enabled = false;
    }

    /// <summary>
    /// Updates only the selected tile's label, showing the max string at max level and the level
    /// number otherwise.
    /// </summary>
    void UpdateLevelNumber()
    {
        if (currentTypeGrades[selected].level == currentTypeGrades[selected].maxLevel)
        {
            upgradeButtonsText[selected].Text = maxString;
        }
        else
        {
            upgradeButtonsText[selected].Text = currentTypeGrades[selected].level.ToString();
        }
    }

    /// <summary>
    /// Also the tiles' click handler, where idx is the tile's Index. The target uses the rest
    /// position, so with a 1024-wide screen and a rest x of 700, toSwipe is -188 and Update slides
    /// every tile 188 pixels left.
    /// </summary>
    void Select(int idx)
    {
        if (allowSelect)
        {
            toSwipe = new Vector2(Screen.width * 0.5f - backDict[upgradeButtons[idx]].x, 0.0f);
            HighlightGradeByIndex(idx);
        }
    }
    

    /// <summary>
    /// Does nothing when idx already equals `selected`, so there is no sound and no panel refresh.
    /// Otherwise the old tile gets its plain textures back, the new one gets the highlighted
    /// textures, and the panel updates.
    /// </summary>
    void HighlightGradeByIndex(int idx)
    {
        if (idx != selected)
        {
            upgradeButtons[selected].Tex2d = upgradeButtons[selected].UnpressedTex2d = upgradeTex[0];
            upgradeIcons[selected].Tex2d = upgradeIcons[selected].UnpressedTex2d = type == Type.Active ? upgradeIconActiveTex[2 * selected] : upgradeIconPassiveTex[2 * selected];
            selected = idx;
            // Clears any pressed state left from the touch so the highlighted texture is what
            // shows.
            upgradeButtons[selected].Pressed = false;
            upgradeButtons[selected].Tex2d = upgradeButtons[selected].UnpressedTex2d = upgradeTex[1];
            upgradeIcons[selected].Tex2d = upgradeIcons[selected].UnpressedTex2d = type == Type.Active ? upgradeIconActiveTex[2 * selected + 1] : upgradeIconPassiveTex[2 * selected + 1];
            UpdateInfo();
            SoundTW.CreateSound(audioClips[0], false, audioClips[0].length);
        }
    }
    /// <summary>
    /// When no drag is in progress, each frame moves every tile a fraction of the way to its rest
    /// position plus toSwipe, slowing as it nears the target.
    /// </summary>
    void Update()
    {
        if (create && (!swipe.IsSwiping) && swipe.Enable)
        {
            for (int i = 0; i < upgradeButtons.Length; i++)
            {
                upgradeButtons[i].ScreenPosition = Vector2.Lerp(upgradeButtons[i].ScreenPosition, backDict[upgradeButtons[i]] + toSwipe, SwipeDetector.SpeedSwiping * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// Changes the category and rebuilds the tile row from scratch; the current category's tab
    /// shows pressed and is disabled.
    /// </summary>
    void SwitchType(Type newType)
    {
        type = newType;
        switch (type)
        {
            case Type.Active:
                currentTypeGrades = activeGrades;
                {
                    activeButton.Enabled = false;
                    activeButton.Tex2d = activeButton.PressedTex2d;
                    passiveButton.Enabled = true;
                    passiveButton.Tex2d = passiveButton.UnpressedTex2d;
                    activeButton.Visible = true;
                    passiveButton.Visible = true;
                }
                break;
            case Type.Passive: currentTypeGrades = passiveGrades;
                {
                    activeButton.Enabled = true;
                    activeButton.Tex2d = activeButton.UnpressedTex2d;
                    passiveButton.Enabled = false;
                    passiveButton.Tex2d = passiveButton.PressedTex2d;
                    activeButton.Visible = true;
                    passiveButton.Visible = true;
                }
                break;
            // Turret categories hide and disable both tabs, so only the back button leaves them.
            case Type.Turret1: 
                currentTypeGrades = turret1;
                {
                    activeButton.Enabled = false;
                    passiveButton.Enabled = false;

                    activeButton.Visible = false;
                    passiveButton.Visible = false;
                }
                break;
            case Type.Turret0: 
                currentTypeGrades = turret0;
                {
                    activeButton.Enabled = false;
                    passiveButton.Enabled = false;

                    activeButton.Visible = false;
                    passiveButton.Visible = false;
                }
                break;
        }
        // Null on the first call and after DestroyElements; otherwise the old tiles are removed
        // before new ones are made.
        if (upgradeButtons != null)
        {
            for (int i = 0; i < upgradeButtons.Length; i++)
            {
                upgradeButtons[i].Remove();
                upgradeIcons[i].Remove();
            }
        }


        upgradeButtons = new UIButtonPressAble[currentTypeGrades.Length];
        upgradeIcons = new UIButtonPressAble[currentTypeGrades.Length];
        upgradeButtonsText = new Text3D[currentTypeGrades.Length];
        float scaleX = upgradeTex[0].width * TextureSelector.ScaleTextureSize.x;
        float scaleY = upgradeTex[0].height * TextureSelector.ScaleTextureSize.y;
        // The row's centre y sits below the tabs by 20/768 of the screen height plus half a tile
        // height.
        float dy = activeButton.ScreenPosition.y + activeButton.Height * 0.5f + 20.0f / 768.0f * Screen.height + scaleY * 0.5f;
        Debug.Log("dh = " + dy);
        // The gap is sized so that five tiles and six equal gaps fill the width. Tiles from index
        // 5 on start beyond the right edge and are reached by swiping.
        float dx = (Screen.width - 5.0f * scaleX) / 6.0f;
        // Icon size comes from the first active icon textures for every category.
        float wId = upgradeIconActiveTex[0].width * TextureSelector.ScaleTextureSize.x;
        float hId = upgradeIconActiveTex[1].height * TextureSelector.ScaleTextureSize.y;
        backDict = new Dictionary<UIButtonPressAble, Vector2>();
        for (int i = 0; i < upgradeButtons.Length; i++)
        {
            // The centre x works out to dx*(i+1) + scaleX*(i+0.5), so every tile has one gap
            // before it. With a width of 1024 and scaleX 150, dx is about 45.7, tile 0 centres at
            // 120.7 and tile 1 at 316.3.
            upgradeButtons[i] = UIButtonPressAble.Create(new Rect((dx + scaleX * 0.5f) * (i + 1) + i*scaleX*0.5f, dy, scaleX, scaleY), upgradeTex[0], Select, upgradeTex[0], (obj) => { touched = true; }, (obj) => { });
            upgradeButtons[i].Transform3D.parent = transform;
            upgradeButtons[i].Z = UICamera.distanseUI + buttonDistanse;
            upgradeButtons[i].Index = i;
            upgradeButtons[i].SetPlaySoundTouchDown(false);
            upgradeButtons[i].SetPlaySoundTouchUp(false);

            // Records the tile's rest position before any swipe offset is applied.
            backDict[upgradeButtons[i]] = upgradeButtons[i].ScreenPosition;


            // For both turret types, icons come from the passive set, so each turret index must
            // also exist in passiveGrades.
            upgradeIcons[i] = UIButtonPressAble.Create(new Rect(upgradeButtons[i].ScreenPosition.x, upgradeButtons[i].ScreenPosition.y, wId, hId),
                type == Type.Active ? upgradeIconActiveTex[2 * i] : upgradeIconPassiveTex[2 * i], (obj) => {  },
                type == Type.Active ? upgradeIconActiveTex[2 * i] : upgradeIconPassiveTex[2 * i]);
            upgradeIcons[i].Transform3D.parent = upgradeButtons[i].Transform3D;
            upgradeIcons[i].Z = upgradeButtons[i].Z - 1.0f;
            // Disabled so a touch on the icon falls through to its tile.
            upgradeIcons[i].Enabled = false;
            upgradeButtons[i].AddChild(upgradeIcons[i]);

            // The label is blank at level 0, shows the max string at max level, and shows the
            // number otherwise. Its Z of -10 keeps it in front of the icon.
            upgradeButtonsText[i] = Text3D.CreateText(new Rect(upgradeButtons[i].GetCurrentRect.x, upgradeButtons[i].GetCurrentRect.y + upgradeButtons[i].Height * 0.4f, upgradeButtons[i].GetCurrentRect.width, upgradeButtons[i].Height * 0.2f), currentTypeGrades[i].level == 0 ? string.Empty : currentTypeGrades[i].level == currentTypeGrades[i].maxLevel ? maxString : currentTypeGrades[i].level.ToString());
            upgradeButtonsText[i].Transform3D.parent = upgradeButtons[i].Transform3D;
            upgradeButtonsText[i].Z = upgradeButtons[i].Z - 10.0f;
            upgradeButtonsText[i].Anchor = TextAnchor.LowerCenter;
        }
        // Resetting to 0 lets Select(2) pass HighlightGradeByIndex's same-index check. It also
        // keeps an index from a longer previous row out of range. Every category needs at least
        // three upgrades.
        selected = 0;
        Select(2);
    }

    
    #region ITextureLoadable
    /// <summary>
    /// Loads once per unload cycle. Icon paths are built from each upgrade's SettingsName plus 1 or
    /// 2, and only the active and passive arrays are used.
    /// </summary>
    public void LoadResources()
    {
        if (!isResourceLoaded)
        {
            backgroundTex = Resources.Load(TextureSelector.FoneLoad("fon", "Fones")) as Texture2D;
            glassTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewUpgradeMenu/glass") as Texture2D;

            buttonTex = new Texture2D[2];
            buttonTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_blueBig") as Texture2D;
            buttonTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Buttons/button_orangeBig2") as Texture2D;

            researchButtonTex = new Texture2D[5];
            researchButtonTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/teslaUpgradeBut") as Texture2D;
            researchButtonTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewTransitionMenu/teslaUpgradeButPressed") as Texture2D;
            researchButtonTex[2] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewUpgradeMenu/teslaUpgradeButDisable") as Texture2D;
            researchButtonTex[3] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewUpgradeMenu/teslaUpgradeButAccess") as Texture2D;
            researchButtonTex[4] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewUpgradeMenu/teslaUpgradeButAccessPressed") as Texture2D;

            upgradeTex = new Texture2D[2];
            upgradeTex[0] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewUpgradeMenu/upgradeTex") as Texture2D;
            upgradeTex[1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewUpgradeMenu/upgradeTexSelected") as Texture2D;

            upgradeIconActiveTex = new Texture2D[activeGrades.Length*2];
            for (int i = 0; i < activeGrades.Length; i++)
            {
                upgradeIconActiveTex[2 * i] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewUpgradeMenu/UpgradesIcons/" + activeGrades[i].SettingsName + "1") as Texture2D;
                upgradeIconActiveTex[2 * i + 1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewUpgradeMenu/UpgradesIcons/" + activeGrades[i].SettingsName + "2") as Texture2D;
            }

            upgradeIconPassiveTex = new Texture2D[passiveGrades.Length * 2];
            for (int i = 0; i < passiveGrades.Length; i++)
            {
                upgradeIconPassiveTex[2 * i] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewUpgradeMenu/UpgradesIcons/" + passiveGrades[i].SettingsName + "1") as Texture2D;
                upgradeIconPassiveTex[2 * i + 1] = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewUpgradeMenu/UpgradesIcons/" + passiveGrades[i].SettingsName + "2") as Texture2D;
            }
            topTex = Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/Fones/fonTop") as Texture2D;
            isResourceLoaded = true;
        }
    }

    /// <summary>
    /// Releases the textures loaded above and clears the references. Resetting the flag makes the
    /// next LoadResources load them again.
    /// </summary>
    public void UnLoadResources()
    {
        if (isResourceLoaded)
        {
            Resources.UnloadAsset(backgroundTex);
            Resources.UnloadAsset(glassTex);
            Resources.UnloadAsset(buttonTex[0]);
            Resources.UnloadAsset(buttonTex[1]);
            Resources.UnloadAsset(researchButtonTex[0]);
            Resources.UnloadAsset(researchButtonTex[1]);
            Resources.UnloadAsset(upgradeTex[0]);
            Resources.UnloadAsset(upgradeTex[1]);
            Resources.UnloadAsset(topTex);

            for (int i = 0; i < upgradeIconActiveTex.Length; i++)
            {
                Resources.UnloadAsset(upgradeIconActiveTex[i]);
            }

            for (int i = 0; i < upgradeIconPassiveTex.Length; i++)
            {
                Resources.UnloadAsset(upgradeIconPassiveTex[i]);
            }

            backgroundTex = glassTex = null;
            buttonTex = upgradeTex = researchButtonTex = upgradeIconActiveTex = upgradeIconPassiveTex = null;
            topTex = null;
            isResourceLoaded = false;
        }
    }

    public bool IsResourcesLoaded
    {
        get { return isResourceLoaded; }
    }
    #endregion

    #region ILocalized
    public void DoLocalize()
    {
        // Reloads when strings were never loaded or the language changed since the last load.
        if (!isLocalized || curLanguage != Localization.GetLanguage)
        {
            topName = Localization.GetString("UpgradeMenu", "topName");
            activeString = Localization.GetString("UpgradeMenu", "active");
            passiveString = Localization.GetString("UpgradeMenu", "passive");
            costString = Localization.GetString("UpgradeMenu", "cost");
            maxString = Localization.GetString("UpgradeMenu", "maxString");
            tslrsString = Localization.GetString("UpgradeMenu", "tslrs");

            for (int i = 0; i < activeGrades.Length; i++)
            {
                // Each upgrade gets its description from key upgradeName and its title from
                // upgradeName plus Name; only the active and passive arrays are updated.
                activeGrades[i].SetDescription(Localization.GetString("Upgrades", activeGrades[i].upgradeName), Localization.GetString("Upgrades", activeGrades[i].upgradeName + "Name"));
            }
            for (int i = 0; i < passiveGrades.Length; i++)
            {
                passiveGrades[i].SetDescription(Localization.GetString("Upgrades", passiveGrades[i].upgradeName), Localization.GetString("Upgrades", passiveGrades[i].upgradeName + "Name"));
            }
            back = Localization.GetCommonString("back");
            upgradeString = Localization.GetCommonString("upgrade");
            levelString = Localization.GetCommonString("level");
            curLanguage = Localization.GetLanguage;
            

            isLocalized = true;
        }
    }


    public bool IsLocalized { get { return isLocalized; } }
    public Localization.Languages CurrentLanguage { get { return curLanguage; } }
    #endregion


    #region TYPE
    /// <summary>
    /// The categories SwitchType can show; the two turret values hide the active and passive tabs.
    /// </summary>
    public enum Type : byte
    {
        Active,
        Passive,
        Turret0,
        Turret1
    }
    #endregion


}
