using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The boss fight and survival, the way a player meets them: a profile that has won level 9 plays
/// the Cyclops' level 10 to its victory screen; survival is played two levels on and goes on from
/// there after the game is started again. Taps go to the points `screen` lists.
/// </summary>
public class BossTests
{
    static (int x, int y) At(string line)
    {
        Match m = Regex.Match(line, " at (-?\\d+) (-?\\d+)");
        return (int.Parse(m.Groups[1].Value), int.Parse(m.Groups[2].Value));
    }

    /// <summary>Taps the button under the text label.</summary>
    static void Tap(Player p, List<string> s, string label)
    {
        var (x, y) = At(s.First(l => l.StartsWith("ui text ") && l.EndsWith("\"" + label + " \"")));
        p.Do("tap " + x + " " + y, "wait 3");
    }

    /// <summary>
    /// A player's move in a fight: a tip or a boss' speech is tapped away; otherwise the lightning
    /// is held, while the tower has energy, on the open weak spot (the aim marker), the units at the
    /// tower and the boss, two of them.
    /// </summary>
    static void Fight(Player p, List<string> s)
    {
        string tower = s.FirstOrDefault(l => l.StartsWith("tower "));
        if (s.Any(l => l.Contains("\"Hide tips ")))
            p.Do("tap 512 120", "wait 1");
        else if (s.Any(l => l.StartsWith("ui button at 512 384 size 1024x768 tex NewMenuFinal/X1024/Common/blackGUI")))
            p.Do("tap 512 384", "wait 1");
        else if (tower == null || !(s.Last() == "screen BossFight" || s.Last() == "screen GameScreen")
            || int.Parse(Regex.Match(tower, "energy (-?\\d+)").Groups[1].Value) < 8)
            p.Do("wait 1");
        else
        {
            var t = At(tower);
            Func<string, int> far = l => { var u = At(l); return (u.x - t.x) * (u.x - t.x) + (u.y - t.y) * (u.y - t.y); };
            var targets = s.Where(l => l.Contains("tex AimingForBossSpots.aniTex0")).Take(1)
                .Concat(s.Where(l => l.StartsWith("unit ") && !l.EndsWith("(down)") && far(l) < 100 * 100).OrderBy(far))
                .Concat(s.Where(l => l.StartsWith("boss ") && !l.EndsWith("(down)")).Take(1)).Take(2).ToList();
            if (targets.Count == 0) p.Do("wait 1");
            foreach (string l in targets)
            {
                var (x, y) = At(l);
                p.Do("down " + x + " " + Math.Min(y, 660), "move " + x + " " + y, "wait 0.7", "up " + x + " " + y);
            }
        }
    }

    [Fact]
    public void CyclopsLevelWonShowsTheVictoryScreen()
    {
        using var p = new Player();
        p.Do("wait 3", "type Bob", "tap 512 470", "wait 1");
        p.Until(s => s.Last() == "screen MainMenu", s => p.Do("wait 1"), 300);
        // The profile as it is saved once level 9 is won: the game begun, level 10 next, and the
        // tower's life upgrades bought on the way.
        p.Saved(("beginPlay", 1), ("playerLevel", 10), ("upgradeTeslaMaxLife", 10), ("upgradeTeslaLifeRegen", 5));
        p.Do("wait 3", "tap 512 387", "wait 3");
        List<string> select = p.Until(s => s.Last() == "screen LevelSelectMenu" && s.Any(l => l.EndsWith("\"10 \"")), s => p.Do("wait 1"), 300);
        Assert.Contains(select, l => l.StartsWith("ui button(off) ") && l.EndsWith("plashka_level_lock"));   // 11 on are locked
        Tap(p, select, "10");
        Tap(p, p.Until(s => s.Last() == "screen TransitionMenu" && !Player.Tips(s), s => p.Do("tap 512 120", "wait 1"), 300), "Next");
        // The boss jumps in and speaks; its bar shows its life.
        List<string> fight = p.Until(s => s.Any(l => l.StartsWith("boss bossCyclop ")) && s.Last() == "screen BossFight", s => Fight(p, s), 300);
        Assert.Contains(fight, l => l.Contains("\"10000/10000\""));
        var said = new HashSet<string>();
        List<string> won = p.Until(s => s.Any(l => l.EndsWith("NewStatsMenu/victory_0")) && s.Any(l => l.EndsWith("\"10 \"")), s =>
        {
            said.UnionWith(s.Where(l => l.StartsWith("ui text at 101 100 ")));
            if (s.Any(l => l.StartsWith("world Victory"))) p.Do("tap 512 300", "wait 2"); else Fight(p, s);
        }, 600);
        // It spoke as it came and as it fell, each time until tapped away.
        Assert.Contains(said, l => l.Contains("We meet again"));
        Assert.Contains(said, l => l.Contains("How can a tower"));
        Assert.Contains(won, l => l.EndsWith("\"1000 \""));                       // the boss' score bonus
        // A tap, once the bonuses are counted out, goes on to the next level's hub.
        List<string> next = p.Until(s => s.Last() == "screen TransitionMenu", s => p.Do("tap 512 300", "wait 2"), 300);
        Assert.Contains(next, l => l.Contains("\"11 Level \""));
    }

    [Fact]
    public void SurvivalGoesOnFromItsLevelAfterARestart()
    {
        using var p = new Player();
        p.Do("wait 3", "type Bob", "tap 512 470", "wait 1", "tap 512 239", "wait 3");
        // Level 1's vandals, then level 2's and 3's, tougher each time: a level's units come while
        // the last ones still fight.
        Func<int, Func<List<string>, bool>> vandal = life => s => s.Any(l => Regex.IsMatch(l, "^unit stickVandal .* life \\d+/" + life + "$"));
        p.Until(vandal(40), s => Fight(p, s), 300);
        p.Until(vandal(44), s => Fight(p, s), 300);
        p.Restart();
        p.Do("wait 3", "tap 512 239", "wait 3");
        List<string> again = p.Until(s => s.Any(l => l.StartsWith("unit stickVandal ")), s => Fight(p, s), 300);
        Assert.True(vandal(44)(again), string.Join("\n", again));
    }
}
