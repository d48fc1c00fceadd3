using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// A story level played to its end from the main menu, the way a player does: reading `screen`
/// and touching what it shows (buttons by their labels, units by their screen points).
/// </summary>
public class LevelTests
{
    /// <summary>The game running with a save of its own, a command at a time.</summary>
    sealed class Player : IDisposable
    {
        readonly string save = Path.Combine(Path.GetTempPath(), "game-level-" + Guid.NewGuid().ToString("N"));
        readonly Process game;

        public Player()
        {
            var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Game.dll") + "\"")
            { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = AppContext.BaseDirectory };
            start.Environment["GAME_SAVE_DIR"] = save;
            game = Process.Start(start);
            game.ErrorDataReceived += (s, e) => { };
            game.BeginErrorReadLine();
        }

        public void Do(params string[] commands) { foreach (string c in commands) game.StandardInput.WriteLine(c); }

        /// <summary>The lines of one `screen`, up to its "screen NAME" line.</summary>
        public List<string> Screen()
        {
            Do("screen");
            var lines = new List<string>();
            string line;
            while ((line = game.StandardOutput.ReadLine()) != null)
            {
                lines.Add(line);
                if (line.StartsWith("screen ")) break;
            }
            return lines;
        }

        /// <summary>Taps the enabled button labelled text, if the screen shows one.</summary>
        public bool Tap(List<string> screen, string text)
        {
            foreach (string l in screen)
            {
                Match m = Regex.Match(l, "^ui text at (-?\\d+ -?\\d+) .*\"\\s*" + text + "\\s*\"$");
                if (m.Success && screen.Any(b => b.StartsWith("ui button at " + m.Groups[1].Value + " ")))
                {
                    Do("tap " + m.Groups[1].Value, "wait 2");
                    return true;
                }
            }
            return false;
        }

        /// <summary>Taps the enabled button showing the texture whose name ends with tex.</summary>
        public void TapTex(List<string> screen, string tex)
        {
            Match m = Regex.Match(screen.First(l => l.StartsWith("ui button at ") && l.EndsWith(tex)), "at (-?\\d+ -?\\d+)");
            Do("tap " + m.Groups[1].Value);
        }

        /// <summary>Screens until one satisfies done, closing tips and tapping through as it goes.</summary>
        public List<string> Until(Func<List<string>, bool> done, Func<List<string>, bool> act, int rounds = 150)
        {
            for (int i = 0; i < rounds; i++)
            {
                List<string> s = Screen();
                if (done(s)) return s;
                // A tip closes on a touch anywhere.
                if (s.Any(l => l.Contains("\"Hide tips \""))) Do("tap 512 120", "wait 1");
                else if (!act(s)) Do("wait 1");
            }
            throw new Exception("not reached:\n" + string.Join("\n", Screen()));
        }

        public void Dispose()
        {
            game.StandardInput.WriteLine("quit");
            game.StandardInput.Close();
            if (!game.WaitForExit(60000)) game.Kill();
            if (Directory.Exists(save)) Directory.Delete(save, true);
        }
    }

    /// <summary>New game from the main menu, its comic skipped: level 1 is on.</summary>
    static void NewGame(Player p)
    {
        p.Do("wait 3", "type Bob", "tap 512 470", "wait 1", "tap 512 539", "wait 3");
        p.Until(s => s.Last() == "screen GameScreen" && s.Any(l => l.StartsWith("tower ")), s => p.Tap(s, "Skip"));
    }

    static List<string> UnitLines(List<string> s) { return s.Where(l => l.StartsWith("unit ")).ToList(); }

    static bool Units(List<string> s) { return UnitLines(s).Count > 0; }

    /// <summary>Holds the lightning over each unit shown: down just under the HUD strip, over it, up.</summary>
    static bool Strike(Player p, List<string> s)
    {
        if (s.Last() != "screen GameScreen") return false;
        foreach (string u in UnitLines(s).Take(3))
        {
            string[] w = u.Split(' ');
            p.Do("down " + w[3] + " " + Math.Min(int.Parse(w[4]), 660), "wait 0.4", "move " + w[3] + " " + w[4], "wait 0.5", "up " + w[3] + " " + w[4]);
        }
        return Units(s);
    }

    [Fact]
    public void LightningWinsLevelOneAndLevelTwoStarts()
    {
        using var p = new Player();
        NewGame(p);
        // Won: no unit left and the victory banner over the tower.
        List<string> s = p.Until(x => x.Any(l => Regex.IsMatch(l, "^world (Flawless)?Victory")), x => Strike(p, x));
        Assert.DoesNotContain(s, l => l.StartsWith("unit "));
        Assert.Contains(s, l => l.Contains("\"10\""));                        // the HUD's kill count
        p.Do("tap 512 300", "wait 3");
        s = p.Until(x => p.Tap(x, "Next"), x => { p.Do("tap 512 300", "wait 2"); return true; });
        Assert.Contains(s, l => l.Contains("\"Vandal $10 x 10 =") && l.Contains("$100"));   // the level's results
        s = p.Until(x => x.Last() == "screen TransitionMenu", x => false);
        Assert.Contains(s, l => l.Contains("\"2 Level \""));                   // progress saved: level 2 is next
        s = p.Until(x => x.Last() == "screen GameScreen" && Units(x), x => p.Tap(x, "Next"));
        Assert.Contains(s, l => Regex.IsMatch(l, "^unit stickVandal at .* life 42/42$"));  // level 2's tougher units
    }

    [Fact]
    public void PauseHoldsTheLevelAndTheTowerFallsWhenNobodyDefendsItThenRestartPlaysItAgain()
    {
        using var p = new Player();
        NewGame(p);
        List<string> s = p.Until(Units, x => false);
        p.TapTex(s, "TeslaUIBar/pause1");
        p.Do("wait 1");
        List<string> paused = p.Screen();
        p.Do("wait 3");
        Assert.Equal("screen SpecialsMenu", paused.Last());
        Assert.Equal(UnitLines(paused), UnitLines(p.Screen()));             // nothing moves while paused
        p.TapTex(paused, "TeslaUIBar/pause1");
        p.Do("wait 2");
        s = p.Screen();
        Assert.Equal("screen GameScreen", s.Last());
        Assert.NotEqual(UnitLines(paused), UnitLines(s));

        s = p.Until(x => x.Any(l => l.Contains("NewStatsMenu/statsMenuDefeat")), x => { p.Do("wait 10"); return true; });
        Assert.True(p.Tap(s, "Restart"));
        s = p.Until(x => x.Last() == "screen TransitionMenu", x => false);
        Assert.Contains(s, l => l.Contains("\"1 Level \""));
        p.Until(x => x.Last() == "screen GameScreen", x => p.Tap(x, "Next"));
        p.Do("wait 10");
        s = p.Screen();
        Assert.Contains(s, l => l.StartsWith("tower at 512 384 life 1000/1000"));
        Assert.Contains(s, l => l.StartsWith("unit "));
        Assert.DoesNotContain(s, l => l.Contains("Hide tips"));              // the level's tips show once
    }
}
