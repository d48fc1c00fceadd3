using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Specials as a player gets and uses them: level 1 won unlocks the air strike, which level 2's
/// pause menu teaches (marks on the ground, Go); level 2 won lets the upgrade menu sell the shield,
/// fired from its hot button in level 3. Taps go to the points `screen` lists.
/// </summary>
public class SpecialTests
{
    /// <summary>Taps the first element the pattern matches (it must be on screen) and waits; the screen then.</summary>
    static List<string> Tap(Player p, string pattern, float wait = 1f)
    {
        List<string> s = p.Screen();
        string at = Player.At(s, pattern);
        Assert.True(at != null, pattern + " not on screen:\n" + string.Join("\n", s));
        p.Do("tap " + at, "wait " + wait);
        return p.Screen();
    }

    /// <summary>Taps the first element the pattern matches, if there is one, and waits; whether there was one.</summary>
    static bool TapIf(Player p, List<string> s, string pattern, string wait)
    {
        string at = Player.At(s, pattern);
        if (at != null) p.Do("tap " + at, wait);
        return at != null;
    }

    /// <summary>Tips closed, the tower's lightning held over up to three units (when it has the energy).</summary>
    static bool Fight(Player p, List<string> s)
    {
        if (Player.Tips(s)) { p.Do("tap 512 120", "wait 1"); return true; }
        if (s.Last() != "screen GameScreen") return false;
        if (int.Parse(Regex.Match(string.Join("\n", s), "^tower .* energy (\\d+)/", RegexOptions.Multiline).Groups[1].Value) < 40) return false;
        return p.Strike(s);
    }

    /// <summary>Plays on to the victory and through the results to the hub of the next level; quits, the save kept.</summary>
    static string WinAndQuit(Player p)
    {
        p.Until(Player.Victory, x => Fight(p, x), 200, false);
        p.Do("tap 512 300", "wait 3");
        p.Until(x => Player.At(x, "\"Next \"") != null, x => p.Do("tap 512 300", "wait 2"), 200);
        Tap(p, "\"Next \"", 3);
        p.Until(x => x.Last() == "screen TransitionMenu", x => false, 200, false);
        p.Keep = true;
        p.Dispose();
        return p.Save;
    }

    /// <summary>Play; the level chosen on the level map: its hub, tips closed.</summary>
    static List<string> ToHub(Player p, string number)
    {
        p.Do("wait 3", "tap 512 387", "wait 3");
        Tap(p, "\"" + number + " \"", 4);
        return p.Until(x => x.Last() == "screen TransitionMenu" && !Player.Tips(x),
            x => { if (x.Last() == "screen TransitionMenu") p.Do("tap 512 120"); return false; }, 200, false);
    }

    /// <summary>From the level's hub into the level.</summary>
    static List<string> ToLevel(Player p)
    {
        return p.Until(x => x.Last() == "screen GameScreen" && Player.Units(x).Count > 0, x => TapIf(p, x, "\"Next \"", "wait 3"), 200, false);
    }

    /// <summary>Level 2's first pause teaches the air strike: pause, then Air strike, its targeting screen.</summary>
    static List<string> AirStrikeTaught(Player p)
    {
        p.Until(x => x.Any(l => l.Contains("Tap pause")), x => false, 200, false);
        List<string> s = Tap(p, "TeslaUIBar/pause1");
        Assert.Equal("screen SpecialsMenu", s.Last());
        return Tap(p, "SpecialsView/AirStrike");
    }

    /// <summary>A save with level 1 won (the air strike unlocked), made once.</summary>
    static readonly Lazy<string> Level1Won = new Lazy<string>(() =>
    {
        var p = new Player();
        p.Do("wait 3", "type Bob", "tap 512 470", "wait 1", "tap 512 539", "wait 3");
        p.Until(x => x.Last() == "screen GameScreen" && x.Any(l => l.StartsWith("tower ")), x => TapIf(p, x, "\"Skip \"", "wait 2"), 200, false);
        string save = WinAndQuit(p);
        AppDomain.CurrentDomain.ProcessExit += (s, e) => Directory.Delete(save, true);
        return save;
    });

    /// <summary>The air strike's taught use in level 2: two units marked; the targeting screen before Go.</summary>
    static List<string> MarkTwoUnits(Player p)
    {
        List<string> s = AirStrikeTaught(p);
        Assert.Contains(s, l => l.EndsWith("launch. : 3\""));   // three shots to place
        foreach (string[] w in Player.Units(s).Take(2).Select(l => l.Split(' '))) p.Do("tap " + w[3] + " " + w[4]);   // the first tap also closes the tip
        p.Do("wait 0.3");
        return p.Screen();
    }

    [Fact]
    public void AirStrikeMarkedOnUnitsKillsThemAndCoolsDownOnItsHotButton()
    {
        using var p = new Player(Level1Won.Value);
        ToHub(p, "02");
        ToLevel(p);
        List<string> s = MarkTwoUnits(p);
        Assert.Contains(s, l => l.EndsWith("launch. : 1\""));
        Assert.Equal(2, s.Count(l => l.StartsWith("world SpecialMark(Clone)")));
        p.Do("tap " + Player.At(s, "go_special_enabled"), "wait 3");
        s = p.Screen();
        Assert.Equal("screen GameScreen", s.Last());
        Assert.DoesNotContain(s, l => l.StartsWith("world SpecialMark"));
        Assert.Contains(s, l => Regex.IsMatch(l, "^ui text at \\d+ 7\\d\\d .*\"2\"$"));   // the HUD's kill count: both marked units

        // The pause menu: the strike cools down; its tip shows the hot buttons: the first one, then Air strike.
        s = Tap(p, "TeslaUIBar/pause1");
        Assert.Contains(s, l => Regex.IsMatch(l, "\"2\\d sec$"));
        Assert.Contains(s, l => l.Contains("\"Bought specials also go to the  hot buttons."));
        Tap(p, "TeslaUIBar/pl2_1", 0.5f);
        s = Tap(p, "SpecialsView/AirStrike", 0.5f);
        Assert.Contains(s, l => l.EndsWith("specialIcons/AirStrike1"));   // in the slot, cooling
        s = Tap(p, "TeslaUIBar/pause1");                                  // resume
        Assert.Equal("screen GameScreen", s.Last());
        Assert.Contains(s, l => Regex.IsMatch(l, "^ui button\\(off\\) at .*TeslaUIBar/pl2_1$"));
        Assert.Contains(s, l => l.Contains("TeslaUIBar/pl2_2"));      // the cooldown fills the button

        // Ready again: the hot button opens the targeting screen; Cancel leaves it ready.
        s = p.Until(x => x.Any(l => l.EndsWith("specialIcons/AirStrike2")), x => p.Do("wait 2"), 30);
        s = Tap(p, "TeslaUIBar/pl2_4");
        Assert.Contains(s, l => l.EndsWith("launch. : 3\""));
        s = Tap(p, "\"Cancel \"");
        Assert.Equal("screen GameScreen", s.Last());
        Assert.Contains(s, l => Regex.IsMatch(l, "^ui button at .*TeslaUIBar/pl2_4$"));
    }

    [Fact]
    public void AirStrikeBlowsUnitsUpInBloodWithItsSplatOrInBlueWithBloodOff()
    {
        foreach (bool blood in new[] { true, false })
        {
            using var p = new Player(Level1Won.Value);
            if (!blood) p.Do("wait 3", "tap 117 455", "wait 3", "tap 413 250", "wait 1", "tap 130 49");   // Options: Blood off
            ToHub(p, "02");
            ToLevel(p);
            p.Do("tap " + Player.At(MarkTwoUnits(p), "go_special_enabled"));
            List<string> s = p.Until(x => x.Any(l => Regex.IsMatch(l, "^world bloods(Blue)?\\d")), x => p.Do("wait 0.05"), 100);
            if (blood)
            {
                Assert.Contains(s, l => Regex.IsMatch(l, "^world bloods\\d"));
                Assert.Contains(s, l => Regex.IsMatch(l, "^audio CommonResources.effectsAudioClips[01]$"));   // the splat
            }
            else Assert.Contains(s, l => Regex.IsMatch(l, "^world bloodsBlue\\d"));
            // A pool lies where the unit died: a second later it is still there, not thrown off the screen.
            string pool = s.First(l => Regex.IsMatch(l, "^world bloods(Blue)?\\d"));
            p.Do("wait 1");
            Assert.Contains(pool, p.Screen());
        }
    }

    [Fact]
    public void CancelGivesTheUseBack()
    {
        using var p = new Player(Level1Won.Value);
        ToHub(p, "02");
        ToLevel(p);
        AirStrikeTaught(p);
        p.Do("tap 512 120", "wait 1");                            // the targeting screen's tip closed
        List<string> s = Tap(p, "\"Cancel \"");                 // back in the menu; its hot button tip
        Tap(p, "TeslaUIBar/pl2_1", 0.5f);
        Tap(p, "SpecialsView/AirStrike", 0.5f);
        // Three uses a level: each Cancel gives its use back, so a fourth still opens the targeting screen.
        for (int i = 0; i < 4; i++)
        {
            s = Tap(p, "SpecialsView/AirStrike");
            Assert.Contains(s, l => l.EndsWith("launch. : 3\""));
            s = Tap(p, "\"Cancel \"");
            Assert.Equal("screen SpecialsMenu", s.Last());
            Assert.Contains(s, l => l.StartsWith("ui button at " + Player.At(s, "SpecialsView/AirStrike") + " ") && l.EndsWith("/specialBack"));
            Assert.DoesNotContain(s, l => l.Contains(" sec"));   // no cooldown either
        }
    }

    [Fact]
    public void ShieldFromItsHotButtonKeepsTheTowerWholeForItsTime()
    {
        string won;
        using (var l2 = new Player(Level1Won.Value))
        {
            ToHub(l2, "02");
            ToLevel(l2);
            l2.Do("tap " + Player.At(MarkTwoUnits(l2), "go_special_enabled"), "wait 1");
            won = WinAndQuit(l2);
        }
        using var p = new Player(won);
        try
        {
            ToHub(p, "03");
            Tap(p, "\"Upgrade \"", 2);
            Tap(p, "\"Active \"");                                    // the specials; the shield in the middle
            List<string> s = Tap(p, "\"Upgrade \"", 2);
            Assert.Contains(s, l => l.EndsWith("\"Shield \""));
            Assert.Contains(s, l => l.EndsWith("\"Level: 2\""));         // bought: the next level is offered
            Tap(p, "\"Back \"", 2);
            p.Do("tap 894 49", "wait 3");
            ToLevel(p);

            // Units at the tower: its life falls; the shield, bought into the first hot button, stops that.
            Func<List<string>, int> life = x => int.Parse(Regex.Match(string.Join("\n", x), "^tower .* life (\\d+)/", RegexOptions.Multiline).Groups[1].Value);
            s = p.Until(x => life(x) < 985, x => { if (Player.Tips(x)) p.Do("tap 512 120"); p.Do("wait 1"); }, 60);
            s = Tap(p, "specialIcons/Shield2", 0.3f);
            int shielded = life(s);
            Assert.Contains(s, l => l.EndsWith("tex SpecialIcons/Shield"));     // its progress plane
            Assert.Contains(s, l => Regex.IsMatch(l, "^ui button\\(off\\) at .*TeslaUIBar/pl2_1$"));
            p.Do("wait 7");
            s = p.Screen();
            Assert.Contains(s, l => l.EndsWith("tex SpecialIcons/Shield"));
            Assert.True(life(s) >= shielded, "hit through the shield: " + shielded + " -> " + life(s));
            p.Do("wait 5");
            s = p.Screen();
            Assert.DoesNotContain(s, l => l.EndsWith("tex SpecialIcons/Shield"));   // 8 s: gone, cooling down
            Assert.Contains(s, l => l.Contains("TeslaUIBar/pl2_2"));
            Assert.True(life(s) < shielded, "units at the tower did not hit it after the shield: " + life(s));
        }
        finally { Directory.Delete(won, true); }
    }

    [Fact]
    public void FreezeEndedEarlyByARestartLetsTheNextWaveCome()
    {
        using var p = new Player();
        p.Do("wait 3", "type Bob", "tap 512 470", "wait 1");
        p.Until(x => x.Last() == "screen MainMenu", x => p.Do("wait 1"), 300);
        // The profile as it is saved once level 4 is won and the freeze bought, its lesson seen.
        p.Saved(("beginPlay", 1), ("playerLevel", 5), ("upgradeFreeze", 1), ("tutorialUseSpecialShow", 1), ("tutorialUseSpecialHotkeyShow", 1));
        ToHub(p, "05");
        Func<List<string>, bool> level = x => x.Last() == "screen GameScreen" && Player.Units(x).Count > 0;
        List<string> s = p.Until(level, x => TapIf(p, x, "\"Next \"", "wait 3"));
        Assert.DoesNotContain(s, l => Regex.IsMatch(l, "^gui .*\"(Freeze|Use|Electro)\"$"));   // no test button over the level
        Tap(p, "TeslaUIBar/pause1");
        s = Tap(p, "SpecialsView/Freeze");
        Assert.Contains(s, l => l.EndsWith("tex SpecialFreeze.specialFreezeTexture"));
        // Restarted while the units are still frozen: in the new level a wave's arrow counts down its meters.
        Tap(p, "TeslaUIBar/pause1");
        Tap(p, "\"Restart \"", 3);
        p.Until(level, x => TapIf(p, x, "\"Next \"", "wait 3"));
        Func<List<string>, int> meters = x => int.Parse(Regex.Match(string.Join("\n", x), "^gui .*\"(\\d+) m\\.\"$", RegexOptions.Multiline).Groups[1].Value);
        int first = meters(p.Until(x => x.Any(l => l.EndsWith(" m.\"")), x => false, 200));
        p.Do("wait 2");
        Assert.True(meters(p.Screen()) < first, "the wave's meters stand still");
    }
}
