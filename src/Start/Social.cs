using UnityEngine;

/// <summary>
/// Part of the start: the art of the missions screen (MissionsMenuTW lays its three panels out from
/// the panel's and icons' pixel sizes; StarMain puts the same icons on the mission notices), in the
/// 1024x768 art set. (Not named Social: that would hide UnityEngine.Social from the game.)
/// </summary>
public static class SocialStart
{
    static readonly (string path, int w, int h)[] Art =
    {
        ("NewMissionMenu/plashka", 640, 130), ("NewMissionMenu/cub_icon", 100, 100), ("NewMissionMenu/sword_icone", 100, 100),
        ("NewMissionMenu/def_icone", 100, 100), ("NewMissionMenu/x", 100, 100),
    };

    public static void Configure()
    {
        foreach (var a in Art)
            ((Texture2D)Resources.Load("NewMenuFinal/" + TextureSelector.TextureFolder + "/" + a.path, typeof(Texture2D))).Resize(a.w, a.h);
    }
}
