using System;
using System.Collections.Generic;
using System.Diagnostics;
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
    sealed class Player : IDisposable
    {
        public readonly string Save = Path.Combine(Path.GetTempPath(), "game-special-" + Guid.NewGuid().ToString("N"));
        readonly Process game;

        /// <summary>The game on a copy of the save folder from (none: a fresh profile).</summary>
        public Player(string from)
        {
            Directory.CreateDirectory(Save);
            if (from != null)
                foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(Save, Path.GetFileName(f)));
            var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Game.dll") + "\"")
            { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = AppContext.BaseDirectory };
            start.Environment["GAME_SAVE_DIR"] = Save;
            game = Process.Start(start);
            game.ErrorDataReceived += (s, e) => { };
            game.BeginErrorReadLine();
        }

        public void Do(params string[] commands) { foreach (string c in commands) game.StandardInput.WriteLine(c); }

        public List<string> Screen()
        {
            Do("screen");
            var lines = new List<string>();
            string line;
            while ((line = game.StandardOutput.ReadLine()) != null && !line.StartsWith("screen ")) lines.Add(line);
            lines.Add(line ?? "screen (ended)");
            return lines;
        }

        /// <summary>The tap point of the first element the pattern matches (a label, "tex .../name"), or null.</summary>
        public static string At(List<string> s, string pattern)
        {
            foreach (string l in s)
            {
                Match m = Regex.Match(l, "^ui \\w+ at (-?\\d+ -?\\d+) .*" + pattern);
                if (m.Success) return m.Groups[1].Value;
            }
            return null;
        }

        public List<string> Tap(string pattern, float wait = 1f)
        {
            List<string> s = Screen();
            string at = At(s, pattern);
            Assert.True(at != null, pattern + " not on screen:\n" + string.Join("\n", s));
            Do("tap " + at, "wait " + wait);
            return Screen();
        }

        public List<string> Until(Func<List<string>, bool> done, Func<List<string>, bool> act, int rounds = 200)
        {
            for (int i = 0; i < rounds; i++)
            {
                List<string> s = Screen();
                if (done(s)) return s;
                if (!act(s)) Do("wait 1");
            }
            throw new Exception("not reached:\n" + string.Join("\n", Screen()));
        }

        public static List<string[]> Units(List<string> s) { return s.Where(l => l.StartsWith("unit ")).Select(l => l.Split(' ')).ToList(); }

        /// <summary>Tips closed, the tower's lightning held over up to three units (when it has the energy).</summary>
        public bool Fight(List<string> s)
        {
            if (s.Any(l => l.Contains("\"Hide tips \""))) { Do("tap 512 120", "wait 1"); return true; }
            if (s.Last() != "screen GameScreen") return false;
            if (int.Parse(Regex.Match(string.Join("\n", s), "^tower .* energy (\\d+)/", RegexOptions.Multiline).Groups[1].Value) < 40) return false;
            foreach (string[] w in Units(s).Take(3))
                Do("down " + w[3] + " " + Math.Min(int.Parse(w[4]), 660), "wait 0.4", "move " + w[3] + " " + w[4], "wait 0.5", "up " + w[3] + " " + w[4]);
            return Units(s).Count > 0;
        }

        /// <summary>Plays on to the victory and through the results to the hub of the next level; quits.</summary>
        public string WinAndQuit()
        {
            Until(x => x.Any(l => Regex.IsMatch(l, "^world (Flawless)?Victory")), Fight);
            Do("tap 512 300", "wait 3");
            Until(x => At(x, "\"Next \"") != null, x => { Do("tap 512 300", "wait 2"); return true; });
            Tap("\"Next \"", 3);
            Until(x => x.Last() == "screen TransitionMenu", x => false);
            keep = true;
            Dispose();
            return Save;
        }

        /// <summary>Play; the level chosen on the level map: its hub, tips closed.</summary>
        public List<string> ToHub(string number)
        {
            Do("wait 3", "tap 512 387", "wait 3");
            Tap("\"" + number + " \"", 4);
            return Until(x => x.Last() == "screen TransitionMenu" && !x.Any(l => l.Contains("\"Hide tips \"")), x => { if (x.Last() == "screen TransitionMenu") Do("tap 512 120"); return false; });
        }

        /// <summary>From the level's hub into the level.</summary>
        public List<string> ToLevel(string number)
        {
            ToHub(number);
            return Until(x => x.Last() == "screen GameScreen" && Units(x).Count > 0, x => { string at = At(x, "\"Next \""); if (at != null) Do("tap " + at, "wait 3"); return at != null; });
        }

        /// <summary>Level 2's first pause teaches the air strike: pause, then Air strike, its targeting screen.</summary>
        public List<string> AirStrikeTaught()
        {
            Until(x => x.Any(l => l.Contains("Tap pause")), x => false);
            List<string> s = Tap("TeslaUIBar/pause1");
            Assert.Equal("screen SpecialsMenu", s.Last());
            return Tap("SpecialsView/AirStrike");
        }

        bool quit, keep;

        public void Dispose()
        {
            if (!quit)
            {
                quit = true;
                Do("quit");
                game.StandardInput.Close();
                if (!game.WaitForExit(60000)) game.Kill();
            }
            if (!keep && Directory.Exists(Save)) Directory.Delete(Save, true);
        }
    }

    /// <summary>A save with level 1 won (the air strike unlocked), made once.</summary>
    static readonly Lazy<string> Level1Won = new Lazy<string>(() =>
    {
        var p = new Player(null);
        p.Do("wait 3", "type Bob", "tap 512 470", "wait 1", "tap 512 539", "wait 3");
        p.Until(x => x.Last() == "screen GameScreen" && x.Any(l => l.StartsWith("tower ")), x => { string at = Player.At(x, "\"Skip \""); if (at != null) p.Do("tap " + at, "wait 2"); return at != null; });
        string save = p.WinAndQuit();
        AppDomain.CurrentDomain.ProcessExit += (s, e) => Directory.Delete(save, true);
        return save;
    });

    /// <summary>The air strike's taught use in level 2: two units marked; the targeting screen before Go.</summary>
    static List<string> MarkTwoUnits(Player p)
    {
        List<string> s = p.AirStrikeTaught();
        Assert.Contains(s, l => l.EndsWith("launch. : 3\""));   // three shots to place
        foreach (string[] w in Player.Units(s).Take(2)) p.Do("tap " + w[3] + " " + w[4]);   // the first tap also closes the tip
        p.Do("wait 0.3");
        return p.Screen();
    }

    [Fact]
    public void AirStrikeMarkedOnUnitsKillsThemAndCoolsDownOnItsHotButton()
    {
        using var p = new Player(Level1Won.Value);
        p.ToLevel("02");
        List<string> s = MarkTwoUnits(p);
        Assert.Contains(s, l => l.EndsWith("launch. : 1\""));
        Assert.Equal(2, s.Count(l => l.StartsWith("world SpecialMark(Clone)")));
        p.Do("tap " + Player.At(s, "go_special_enabled"), "wait 3");
        s = p.Screen();
        Assert.Equal("screen GameScreen", s.Last());
        Assert.DoesNotContain(s, l => l.StartsWith("world SpecialMark"));
        Assert.Contains(s, l => Regex.IsMatch(l, "^ui text at \\d+ 7\\d\\d .*\"2\"$"));   // the HUD's kill count: both marked units

        // The pause menu: the strike cools down; its tip shows the hot buttons: the first one, then Air strike.
        s = p.Tap("TeslaUIBar/pause1");
        Assert.Contains(s, l => Regex.IsMatch(l, "\"2\\d sec$"));
        Assert.Contains(s, l => l.Contains("\"Bought specials also go to the  hot buttons."));
        p.Tap("TeslaUIBar/pl2_1", 0.5f);
        s = p.Tap("SpecialsView/AirStrike", 0.5f);
        Assert.Contains(s, l => l.EndsWith("specialIcons/AirStrike1"));   // in the slot, cooling
        s = p.Tap("TeslaUIBar/pause1");                                  // resume
        Assert.Equal("screen GameScreen", s.Last());
        Assert.Contains(s, l => Regex.IsMatch(l, "^ui button\\(off\\) at .*TeslaUIBar/pl2_1$"));
        Assert.Contains(s, l => l.Contains("TeslaUIBar/pl2_2"));      // the cooldown fills the button

        // Ready again: the hot button opens the targeting screen; Cancel leaves it ready.
        s = p.Until(x => x.Any(l => l.EndsWith("specialIcons/AirStrike2")), x => { p.Do("wait 2"); return true; }, 30);
        s = p.Tap("TeslaUIBar/pl2_4");
        Assert.Contains(s, l => l.EndsWith("launch. : 3\""));
        s = p.Tap("\"Cancel \"");
        Assert.Equal("screen GameScreen", s.Last());
        Assert.Contains(s, l => Regex.IsMatch(l, "^ui button at .*TeslaUIBar/pl2_4$"));
    }

    [Fact]
    public void CancelGivesTheUseBack()
    {
        using var p = new Player(Level1Won.Value);
        p.ToLevel("02");
        p.AirStrikeTaught();
        List<string> s = p.Tap("\"Cancel \"");                 // back in the menu; its hot button tip
        p.Tap("TeslaUIBar/pl2_1", 0.5f);
        p.Tap("SpecialsView/AirStrike", 0.5f);
        // Three uses a level: each Cancel gives its use back, so a fourth still opens the targeting screen.
        for (int i = 0; i < 4; i++)
        {
            s = p.Tap("SpecialsView/AirStrike");
            Assert.Contains(s, l => l.EndsWith("launch. : 3\""));
            s = p.Tap("\"Cancel \"");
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
            l2.ToLevel("02");
            l2.Do("tap " + Player.At(MarkTwoUnits(l2), "go_special_enabled"), "wait 1");
            won = l2.WinAndQuit();
        }
        using var p = new Player(won);
        try
        {
            p.ToHub("03");
            p.Tap("\"Upgrade \"", 2);
            p.Tap("\"Active \"");                                    // the specials; the shield in the middle
            List<string> s = p.Tap("\"Upgrade \"", 2);
            Assert.Contains(s, l => l.EndsWith("\"Shield \""));
            Assert.Contains(s, l => l.EndsWith("\"Level: 2\""));         // bought: the next level is offered
            p.Tap("\"Back \"", 2);
            p.Do("tap 894 49", "wait 3");
            p.Until(x => x.Last() == "screen GameScreen" && Player.Units(x).Count > 0, x => { string at = Player.At(x, "\"Next \""); if (at != null) p.Do("tap " + at, "wait 3"); return at != null; });

            // Units at the tower: its life falls; the shield, bought into the first hot button, stops that.
            Func<List<string>, int> life = x => int.Parse(Regex.Match(string.Join("\n", x), "^tower .* life (\\d+)/", RegexOptions.Multiline).Groups[1].Value);
            s = p.Until(x => life(x) < 985, x => { if (x.Any(l => l.Contains("\"Hide tips \""))) p.Do("tap 512 120"); p.Do("wait 1"); return true; }, 60);
            s = p.Tap("specialIcons/Shield2", 0.3f);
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
}
