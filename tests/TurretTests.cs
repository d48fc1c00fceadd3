using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Turrets, the way a player meets them: level 1 won with the tower's lightning opens the turret
/// slots of the hub; a turret is bought, upgraded and sold there and fights in the next level.
/// Taps go to the points `screen` lists (buttons found by their label or texture).
/// </summary>
public class TurretTests
{
    static bool Is(List<string> s, string screen) { return s.Last() == "screen " + screen; }

    /// <summary>New game, level 1 won with lightning held over each unit; the hub of level 2 is on.</summary>
    static List<string> Level1Won(Player p)
    {
        p.NewGame();
        p.Until(Player.Victory, p.Strike);
        p.Do("tap 512 300", "wait 3");
        p.Until(s => p.Tap(s, "Next"), s => { p.Do("tap 512 300", "wait 2"); return true; });
        return p.Until(s => Is(s, "TransitionMenu") && !Player.Tips(s), s => false);
    }

    /// <summary>The money and teslars on the plate of the turret screen.</summary>
    static int[] Plate(List<string> s)
    {
        return s.Select(l => Regex.Match(l, "^ui text at 890 \\d+ .*\"(\\d+)\"$")).Where(m => m.Success).Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    /// <summary>From the hub: the first slot's buy button, then the card of the turret; its info screen.
    /// plate: the money and teslars before.</summary>
    static List<string> TurretInfo(Player p, List<string> hub, string card, out int[] plate)
    {
        Assert.True(p.Tap(hub, "turretSetBut"), string.Join("\n", hub));
        List<string> s = p.Until(x => Is(x, "TurretMenu"), x => false);
        plate = Plate(s);
        if (!s.Any(l => l.EndsWith("/" + card)))
            p.Do("down 900 400", "move 600 400", "move 300 400", "up 300 400", "wait 2");   // a swipe to the second page
        return p.Until(x => Is(x, "TurretUpgradeMenu"), x => p.Tap(x, card));
    }

    /// <summary>The tap point of the plus button on an upgrade row (the row's label on its left).</summary>
    static string Plus(List<string> s, string row)
    {
        int y = int.Parse(Regex.Match(s.First(l => l.Contains("\"" + row + " ")), "^ui text at -?\\d+ (\\d+)").Groups[1].Value);
        return s.Where(l => l.StartsWith("ui button at ") && l.Contains("size 64x64"))
            .Select(l => l.Split(' ')).Where(w => Math.Abs(int.Parse(w[4]) - y) < 32).Max(w => int.Parse(w[3])) + " " + y;
    }

    /// <summary>The specials' lesson that level 2 gives, step by step as its tips ask; then back to the fight.</summary>
    static bool Lesson(Player p, List<string> s)
    {
        string all = string.Join("\n", s);
        if (all.Contains("Tap pause")) return p.Tap(s, "pause1");
        if (all.Contains("Tap a special")) return p.Tap(s, "specialBack");
        if (all.Contains("Tap the ground")) return p.Tap(s, "Cancel");
        if (all.Contains("hot button")) return p.Tap(s, "pl2_1") || p.Tap(s, "specialBack");
        return Is(s, "SpecialsMenu") && p.Tap(s, "pause1");
    }

    [Fact]
    public void BoughtGunTurretKillsUnitsInTheNextLevelAndIsSoldAfter()
    {
        using var p = new Player();
        List<string> s = TurretInfo(p, Level1Won(p), "turretGun1", out int[] plate);
        Assert.Contains(s, l => l.Contains("\"$400 (teslars 4)\""));
        Assert.True(p.Tap(s, "Buy"));                                        // level 1's money is enough: bought at once
        s = p.Screen();
        Assert.Contains(s, l => l.Contains("$" + (plate[0] - 400)));
        p.Do("tap " + Plus(s, "Damage"), "wait 1");
        Assert.True(p.Tap(p.Screen(), "Buy"));                               // $120 is not there: 1 teslar is offered
        s = p.Screen();
        Assert.Contains(s, l => l.Contains("for 1 teslars"));
        p.Tap(s, "Yes");
        s = p.Screen();
        Assert.Contains(s, l => l.Contains("\"Damage 1/5\""));
        p.Tap(s, "Back");
        s = p.Until(x => Is(x, "GameScreen") && x.Any(l => l.StartsWith("unit ")), x => p.Tap(x, "Next"));
        Assert.Contains(s, l => Regex.IsMatch(l, "^turret turretGun at .* life 200/200 energy 100/100 Seaching$"));
        // A touch on its panel shows its reach: the ring around its slot.
        p.Do("tap " + string.Join(" ", s.First(l => l.EndsWith("/cannon-scale-background")).Split(' ').Skip(3).Take(2)), "wait 0.5");
        Assert.Contains(p.Screen(), l => l.StartsWith("world Range at "));
        // No lightning: the turret fights alone, and once no unit is left a touch brings the
        // level's results.
        bool fired = false;
        s = p.Until(x => x.Any(l => l.Contains("\"Kills \"")), x =>
        {
            fired |= x.Any(l => Regex.IsMatch(l, "^turret turretGun .* Attacking$"));
            if (Lesson(p, x)) return true;
            // Run dry, it waits for its reload button.
            if (x.Any(l => l.StartsWith("turret ") && l.EndsWith(" WaitReload")) && p.Tap(x, "reload1")) return true;
            p.Do(x.Any(l => l.StartsWith("unit ")) ? "wait 2" : "tap 512 300", "wait 2");
            return true;
        }, 300);
        Assert.True(fired);
        p.Do("wait 3");                                                      // the results count up
        s = p.Screen();
        Assert.True(s.Any(l => Regex.IsMatch(l, "\"Vandal \\$10 x [1-9]")), string.Join("\n", s));  // the turret's kills
        s = p.Until(x => Is(x, "TransitionMenu") && !Player.Tips(x), x => p.Tap(x, "Next"));
        Assert.Contains(s, l => l.EndsWith("/NewTransitionMenu/turretGun"));  // back in the hub, the turret in its slot
        s = p.Until(x => Is(x, "TurretUpgradeMenu"), x => p.Tap(x, "turretUpgradeBut"));
        Assert.True(p.Tap(s, "Sell"));
        s = p.Screen();
        Assert.Contains(s, l => l.Contains("\"Sell turret \""));
        p.Tap(s, "Yes");
        s = p.Until(x => Is(x, "TransitionMenu"), x => false);
        Assert.Contains(s, l => l.EndsWith("/turretSetBut"));               // the slot is empty again
    }

    [Fact]
    public void TurretBuyWithoutEnoughMoneyIsRefusedAndNothingTaken()
    {
        using var p = new Player();
        List<string> s = TurretInfo(p, Level1Won(p), "turretImpulse1", out int[] plate);
        Assert.Contains(s, l => l.Contains("\"Impulse cannon\""));
        Assert.Contains(s, l => l.Contains("\"$1200 (teslars 12)\""));        // more than level 1 brings
        Assert.True(p.Tap(s, "Buy"));
        s = p.Screen();
        Assert.Contains(s, l => l.Contains("\"Not enough money. \""));
        p.Tap(s, "No");
        p.Tap(p.Screen(), "Back");
        s = p.Until(x => Is(x, "TurretMenu"), x => false);
        Assert.Equal(plate, Plate(s));
        p.Tap(s, "Back");
        s = p.Until(x => Is(x, "TransitionMenu"), x => false);
        Assert.Contains(s, l => l.EndsWith("/turretSetBut"));               // no turret in the slot
    }

    [Fact]
    public void UpgradesBeyondTheMoneyAreRefusedAndTheTurretIsKeptAfterARestart()
    {
        using var p = new Player();
        List<string> s = TurretInfo(p, Level1Won(p), "turretGun1", out int[] plate);
        p.Tap(s, "Buy");
        s = p.Screen();
        for (int i = 0; i < 5; i++) p.Do("tap " + Plus(s, "Damage"), "wait 0.3");
        s = p.Screen();
        Assert.Contains(s, l => l.Contains("\"Damage 5/5\""));                // planned: $1800, 15 teslars
        Assert.True(p.Tap(s, "Buy"));
        s = p.Screen();
        Assert.Contains(s, l => l.Contains("\"Not enough money. \""));
        p.Tap(s, "No");
        p.Restart();
        p.Do("wait 3");
        p.Tap(p.Screen(), "Play");
        s = p.Until(x => Is(x, "TransitionMenu"), x => p.Tap(x, "02"));
        Assert.Contains(s, l => l.EndsWith("/NewTransitionMenu/turretGun"));  // the slot's turret, from the save
        Assert.Contains(s, l => l.EndsWith("\"" + (plate[0] - 400) + "\""));       // only the turret was paid
        Assert.Contains(s, l => l.EndsWith("\"" + plate[1] + "\""));
        s = p.Until(x => Is(x, "TurretUpgradeMenu"), x => p.Tap(x, "turretUpgradeBut"));
        Assert.Contains(s, l => l.Contains("\"Damage 0/5 \""));
    }

    [Fact]
    public void SavedRocketTurretHasItsUpgradedLifeAndHoldsFireOnceTheTowerFalls()
    {
        using var p = new Player();
        p.Until(x => x.Last() == "screen MainMenu", x => p.Do("wait 1"), 300);
        // The profile as it is saved with level 9 next, a rocket turret in the first slot with two
        // levels of its max life upgrade, and the tower nearly down.
        p.Saved(("beginPlay", 1), ("playerLevel", 9), ("cannonSlot1", 3), ("cannonSlot1LevelLife", 200), ("upgradeTurretMaxLife1", 2), ("teslaLife", 1));
        p.Do("wait 3", "tap 512 387", "wait 3", "tap 687 480", "wait 3");
        List<string> s = p.Until(x => Is(x, "GameScreen") && x.Any(l => l.StartsWith("turret ")), x => p.Tap(x, "Next"));
        Assert.Contains(s, l => Regex.IsMatch(l, "^turret turretRocket at .* life 200/280 "));   // 200 and 40 a level
        // Reloaded each time it runs dry, it fights on until the tower falls.
        p.Until(x => x.Any(l => Regex.IsMatch(l, "^tower at .* life -")), x => x.Any(l => l.StartsWith("turret ") && l.EndsWith(" WaitReload")) && p.Tap(x, "reload1"));
        for (int i = 0; i < 8; i++)
        {
            p.Do("wait 0.5");
            Assert.Contains(p.Screen(), l => l.StartsWith("turret turretRocket ") && l.EndsWith(" Idle"));
        }
    }
}
