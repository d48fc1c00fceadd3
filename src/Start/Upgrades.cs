using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Part of the start: the upgrade screen's two rows (Active: the specials' upgrades, in the order
/// they open; Passive: the tower's upgrades), the sizes of the art of the upgrade, skin and shop
/// screens (they lay themselves out from them; the 1024x768 art set), the Android billing object
/// of the shop, and the phone's clock that the research timers read.
/// </summary>
public static class Upgrades
{
    /// <summary>Art under NewMenuFinal/&lt;art set&gt;/: names, width and height in pixels.</summary>
    static readonly (string[] paths, int w, int h)[] Art =
    {
        // The hub's tower: its plate, the buttons around it (repair, refuel, skin: six-frame strips
        // over hexagons) and its life and energy bars.
        (new[] { "NewTransitionMenu/teslaBG" }, 420, 420), (new[] { "NewTransitionMenu/tesla" }, 200, 260),
        (new[] { "NewTransitionMenu/geks", "NewTransitionMenu/geksPressed" }, 110, 120),
        (new[] { "NewTransitionMenu/skin", "NewTransitionMenu/repair", "NewTransitionMenu/refuel" }, 360, 60),
        (new[] { "NewTransitionMenu/backBar", "NewTransitionMenu/lifeBar", "NewTransitionMenu/energyBar", "NewTransitionMenu/energy_Red" }, 200, 20),
        (new[] { "NewTransitionMenu/lifeIcon", "NewTransitionMenu/energyIcon" }, 30, 30),
        (new[] { "NewUpgradeMenu/glass", "SkinMenu/pl_tesla" }, 700, 250),
        (new[] { "NewTransitionMenu/teslaUpgradeBut", "NewTransitionMenu/teslaUpgradeButPressed", "NewUpgradeMenu/teslaUpgradeButDisable",
            "NewUpgradeMenu/teslaUpgradeButAccess", "NewUpgradeMenu/teslaUpgradeButAccessPressed" }, 240, 70),
        (new[] { "NewUpgradeMenu/upgradeTex", "NewUpgradeMenu/upgradeTexSelected" }, 150, 170),
        (new[] { "SkinMenu/pl_pod_teslu1", "SkinMenu/pl_pod_teslu2" }, 240, 260),
        (new[] { "SkinMenu/t1", "SkinMenu/t2", "SkinMenu/t3", "SkinMenu/t4", "SkinMenu/t5" }, 160, 200),
        (new[] { "SkinMenu/zamok" }, 50, 60), (new[] { "SkinMenu/glass_info_panel_right" }, 220, 60),
        (new[] { "SkinMenu/upgradeBack3" }, 120, 60), (new[] { "SkinMenu/upgradeBack5" }, 120, 90),
        (new[] { "NewTeslaShop/shopTex", "NewTeslaShop/shopTexPressed" }, 260, 300), (new[] { "NewTeslaShop/shopUnder" }, 260, 80),
        (new[] { "NewTeslaShop/shopCircle", "NewTeslaShop/shopCirclePressed" }, 200, 200), (new[] { "Common/score", "Common/teslar" }, 128, 128),
        (new[] { "NewTeslaShop/con_tab" }, 500, 150), (new[] { "NewTeslaShop/con_i" }, 80, 80), (new[] { "NewTeslaShop/con_krug" }, 100, 100),
    };

    public static void Configure(List<GameObject> scene, List<Upgrade> upgrades)
    {
        foreach (var a in Art)
            foreach (string path in a.paths)
                ((Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/" + path, typeof(Texture2D))).Resize(a.w, a.h);
        // The upgrades' icons (two each: plain and lit), on the cards and the skins' badges.
        foreach (Upgrade u in upgrades)
            for (int i = 1; i <= 2; i++)
                ((Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/NewUpgradeMenu/UpgradesIcons/" + u.upgradeName + i, typeof(Texture2D))).Resize(110, 110);
        var active = new List<Upgrade>();
        var passive = new List<Upgrade>();
        foreach (Upgrade u in upgrades) (u is SpecialUpgrade ? active : passive).Add(u);
        // Specials open one by one as levels are won (their AccessLevel in balanceSettings).
        active.Sort((a, b) => XMLTest.GetInt(a.upgradeName, "AccessLevel").CompareTo(XMLTest.GetInt(b.upgradeName, "AccessLevel")));
        foreach (GameObject go in scene)
        {
            UpgradeMenuTW menu = go.GetComponent<UpgradeMenuTW>();
            if (menu == null) continue;
            menu.activeGrades = active.ToArray();
            menu.passiveGrades = passive.ToArray();
        }
        Scenes.Obj("AndroidTeslaShop", typeof(AndroidTeslaShopTW));
        Scenes.Obj("PhoneClock", typeof(PhoneClock));
    }
}

/// <summary>
/// The phone's native side as the game expects it (a plug-in's messages): the date goes to
/// GUIMain.SetDate when the game starts, then GUIMain.AddSecond once a second while it runs. The
/// seconds are the player's (Time.realtimeSinceStartup: a pause or slowed time does not stop them).
/// </summary>
public class PhoneClock : MonoBehaviour
{
    float next;

    void Start()
    {
        GUIMain.instance.gameObject.SendMessage("SetDate", DateTime.Now);
        next = Time.realtimeSinceStartup + 1f;
    }

    void Update()
    {
        for (; Time.realtimeSinceStartup >= next; next += 1f)
            GUIMain.instance.gameObject.SendMessage("AddSecond");
    }
}
