using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Part of the start: what the menus' Inspector and art held. The menus lay themselves out from
/// the pixel sizes of their textures, so the blank placeholders of the art the main menu's screens
/// load get the sizes of the 1024x768 art set; then the font sizes and the help page's text areas.
/// </summary>
public static class Menus
{
    /// <summary>Art of the menus (under NewMenuFinal/&lt;art set&gt;/), width and height in pixels.</summary>
    static readonly (string path, int w, int h)[] Art =
    {
        ("NewMainMenu/mainMenuCenter", 600, 740), ("NewMainMenu/mainMenuTop", 1024, 110), ("NewMainMenu/mainMenuBottom", 1024, 90),
        ("NewMainMenu/mainMenuSide", 240, 480), ("NewMainMenu/mainMenuNew", 360, 100), ("NewMainMenu/mainMenuPlay", 420, 130),
        ("NewMainMenu/mainMenuSurvival", 320, 100), ("NewMainMenu/mainMenuOptionsHelp", 200, 170),
        ("NewMainMenu/mainMenuAchieveProfile", 200, 170), ("NewMainMenu/mainMenuLeaderBoardSW", 150, 70),
        ("Common/face1", 80, 80), ("Common/face2", 80, 80),
        ("Buttons/button_blueBig", 190, 64), ("Buttons/button_orangeBig2", 190, 64), ("Fones/fonTop", 640, 90),
        ("NewPopoutWindow/yesnoBack", 640, 320), ("NewPopoutWindow/check", 40, 40), ("NewPopoutWindow/x", 40, 40),
        ("NewPopoutWindow/strelka_podskazka", 90, 60), ("NewPopoutWindow/aim1", 160, 160), ("NewPopoutWindow/aim2", 160, 160),
        ("NewOptionsMenu/plashka", 200, 50), ("NewOptionsMenu/plashka2", 200, 50),
        ("NewProfileMenu/profileNameButTex", 400, 70), ("NewProfileMenu/profileNameButTexPressed", 400, 70),
        ("NewProfileMenu/profileLevelTex", 150, 60), ("NewProfileMenu/profileLevelTex2", 150, 60),
        ("NewProfileMenu/profileScoreTex", 180, 60), ("NewProfileMenu/profileScoreTex2", 180, 60),
        ("NewHelpMenu/plashka", 440, 420), ("NewHelpMenu/kolco", 320, 320),
        ("NewLevelSelectMenu/star_all", 120, 120), ("NewLevelSelectMenu/zamok", 50, 60), ("NewLevelSelectMenu/zamok2", 50, 60),
        ("NewLevelSelectMenu/bossCyclop", 100, 100), ("NewLevelSelectMenu/bossCyborg", 100, 100), ("NewLevelSelectMenu/bossCopter", 100, 100),
        ("NewLevelSelectMenu/strelka", 30, 40), ("NewLevelSelectMenu/strelka2", 30, 40),
        ("NewLevelSelectMenu/romb1", 30, 30), ("NewLevelSelectMenu/romb2", 30, 30),
        ("NewLevelSelectMenu/fb_mask", 40, 40), ("NewLevelSelectMenu/fb_ramka", 40, 40), ("NewLevelSelectMenu/fb_ten", 40, 40),
        ("Comics/comics_panel", 640, 140),
    };

    /// <summary>Art of one size in many pieces: a folder, the names and the size.</summary>
    static readonly (string folder, string[] names, int w, int h)[] ArtSets =
    {
        ("NewOptionsMenu/", new[] { "big_pl1", "big_pl2", "big_pl3", "big_pl4" }, 180, 140),
        ("NewOptionsMenu/", new[] { "2", "2a", "3", "3a", "4", "4a", "5", "5a", "6", "6a", "7", "7a" }, 100, 100),
        ("NewPopoutWindow/", new[] { "pl_info", "pl_info2", "pl_info3", "pl_info4", "pl_info5" }, 520, 300),
        ("NewLevelSelectMenu/", new[] { "plashka_level", "plashka_level_on", "plashka_level_lock", "plashka_level_good", "plashka_level_good_on",
            "plashka_level2", "plashka_level_on2", "plashka_level_lock2", "plashka_level_good_2", "plashka_level_good_on_2" }, 140, 120),
        ("NewHelpMenu/", new[] { "stickVandal", "rocketStick", "stickBlaster", "stickBochka", "stickExo", "stickGraviBike", "stickGrenade",
            "stickInvis", "stickJedai", "stickKam", "stickMiniGun", "stickMissiler", "stickRifle", "stickRobot", "stickTankHighTech",
            "stickTankVulcan", "stickVert", "stickWorker", "stickRocketLauncher", "stickDroid", "stickSiege" }, 220, 300),
    };

    static void Size(string path, int w, int h)
    {
        ((Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/" + path, typeof(Texture2D))).Resize(w, h);
    }

    public static void Configure(List<GameObject> scene)
    {
        foreach (var a in Art) Size(a.path, a.w, a.h);
        foreach (var s in ArtSets)
            foreach (string name in s.names) Size(s.folder + name, s.w, s.h);

        foreach (GameObject go in scene)
        {
            foreach (MenuParentNew menu in go.GetComponents<MenuParentNew>())
            {
                menu.fontSizeEnglish = menu.fontSizeRussian = 24;
                menu.fontSizeWideScreenEnglish = menu.fontSizeWideScreenRussian = 36;
            }
            UICamera ui = go.GetComponent<UICamera>();
            if (ui != null)
            {
                // The text prefabs' character size makes a font size read as pixels on the UI
                // camera (Text3D wraps its words by the text's width times UICamera.KoefWidth,
                // the pixels per unit; a TextMesh font unit is 0.1 of a unit at size 1).
                Camera cam = go.GetComponent<Camera>();
                float unitsPerPixel = 2f * cam.orthographicSize / Screen.height;
                foreach (MonoBehaviour prefab in ui.UIElements)
                    if (prefab is Text3D text) text.mesh.characterSize = 10f * unitsPerPixel;
            }
            HelpMenuTW help = go.GetComponent<HelpMenuTW>();
            if (help != null)
            {
                // The overview page's four tips: top-left corner, width and height, as parts of the screen.
                help.helpRectsIpad = help.helpRectsIphone4 = help.helpRectsIphone5 = new[]
                {
                    new Rect(0.06f, 0.16f, 0.4f, 0.3f), new Rect(0.54f, 0.16f, 0.4f, 0.3f),
                    new Rect(0.06f, 0.5f, 0.4f, 0.3f), new Rect(0.54f, 0.5f, 0.4f, 0.3f),
                };
                help.fontSizeEnglishHelp = help.fontSizeRussianHelp = 24;
                help.fontSizeWideScreenEnglishHelpI4 = help.fontSizeWideScreenRussianHelpI4 = 30;
                help.fontSizeWideScreenEnglishHelpI5 = help.fontSizeWideScreenRussianHelpI5 = 36;
                help.headFontSizeScale = 1.4f;
            }
            // A tip is a popup over the screen that asked for it: its plate, check box and
            // full-screen close button (the plate plus 10) lie in front of the menus' buttons.
            TipMenu tip = go.GetComponent<TipMenu>();
            if (tip != null) tip.backDistanse = -40;
            LevelSelectTW select = go.GetComponent<LevelSelectTW>();
            if (select != null) select.levelNumbersFontSize = 40;
            MessagePlaneMain messages = go.GetComponent<MessagePlaneMain>();
            if (messages != null)
            {
                messages.backgroundPopupTex.Resize(300, 50);
                messages.backgroundProgressTex.Resize(260, 40);
                messages.backProgressValTex.Resize(200, 16);
            }
        }
    }
}
