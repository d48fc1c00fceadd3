using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Part of the start: the upgrade screen's two rows (Active: the specials' upgrades, in the order
/// they open; Passive: the tower's upgrades), the Android billing object of the shop, and the
/// phone's clock that the research timers read.
/// </summary>
public static class Upgrades
{
    public static void Configure(List<GameObject> scene, List<Upgrade> upgrades)
    {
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
