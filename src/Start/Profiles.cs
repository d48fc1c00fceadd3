using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Part of the start: the Inspector value of the profile screen that its code reads, the longest
/// name the on-screen keyboard may type (the main menu's first name prompt reads it too). Left at
/// 0, every typed letter would be rolled back.
/// </summary>
public static class Profiles
{
    /// <summary>Longest player name, in characters.</summary>
    public const int MaxPlayerName = 10;

    public static void Configure(List<GameObject> scene)
    {
        foreach (GameObject go in scene)
        {
            ProfileMenuTW menu = go.GetComponent<ProfileMenuTW>();
            if (menu != null) menu.maxPlayerName = MaxPlayerName;
        }
    }
}
