using System;
using UnityEngine;

/// <summary>
/// Part of the start: the three bosses AllEnemies loads with the other enemies
/// ("Units/Unit/Boss/..."). Here only bare ones: each boss script on a body, named as its balance
/// section, with the rocket the cyborg's settings write to, so that loading a level and reading the
/// settings works. Boss fights build their bosses whole (the boss levels' issue).
/// </summary>
public static class Bosses
{
    public static void Register()
    {
        Bare("BossCyclopTW", typeof(BossCyclop), "bossCyclop", null);
        Bare("BossCyborg", typeof(BossCyborg), "bossCyborg", boss =>
            ((BossCyborg)boss).rocketPrefab = Prefabs.Get("Units/BossCyborgRocket", () =>
            {
                GameObject go = new GameObject("BossCyborgRocket");
                go.AddComponent<BossCyborgRocket>();
                return go;
            }).GetComponent<BossCyborgRocket>());
        Bare("BossCopter", typeof(BossCopter), "bossCopter", null);
    }

    static void Bare(string path, Type script, string unitName, Action<AiControll> gear)
    {
        Engine.RegisterPrefab("Units/Unit/Boss/" + path, () =>
            Units.Build(path, script, unitName, 30f, 60f, (go, boss) => { go.tag = "Boss"; gear?.Invoke(boss); }));
    }
}
