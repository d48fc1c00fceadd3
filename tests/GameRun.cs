using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// Runs the game the way a player does: the start (Game.dll) with commands on standard input and
/// a save folder of the test's own, and gives back what it printed on standard output.
/// </summary>
public sealed class GameRun : IDisposable
{
    public readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    /// <summary>The LANG the game runs under (the phone's language); English when not set.</summary>
    public string Lang;

    /// <summary>The game started on the save folder under lang as LANG (English when not given), its input and output redirected (what it writes to errors dropped).</summary>
    public static Process Launch(string save, string lang = null)
    {
        var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Game.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        start.Environment["GAME_SAVE_DIR"] = save;
        start.Environment["LANG"] = lang ?? "C.UTF-8";
        Process game = Process.Start(start);
        game.ErrorDataReceived += (s, e) => { };
        game.BeginErrorReadLine();
        return game;
    }

    public string Play(params string[] commands)
    {
        using Process game = Launch(SaveDir, Lang);
        game.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
        game.StandardInput.Close();
        string output = game.StandardOutput.ReadToEnd();
        if (!game.WaitForExit(600000)) game.Kill();
        return output;
    }

    public void Dispose()
    {
        if (Directory.Exists(SaveDir)) Directory.Delete(SaveDir, true);
    }
}

/// <summary>
/// The game played a command at a time on a save folder of its own, the way a player does:
/// reading `screen` and touching what it shows (buttons by their labels or textures, the points it lists).
/// </summary>
public sealed class Player : IDisposable
{
    public readonly string Save = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    /// <summary>If set, gets every line read too (Quit reads the rest of the output into it).</summary>
    public List<string> Log;
    /// <summary>Dispose leaves the save folder.</summary>
    public bool Keep;
    Process game;

    /// <summary>The game on a fresh save folder, or on a copy of the save folder from.</summary>
    public Player(string from = null)
    {
        if (from != null)
        {
            Directory.CreateDirectory(Save);
            foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(Save, Path.GetFileName(f)));
        }
        Start();
    }

    public void Start() { game = GameRun.Launch(Save); }

    public void Quit()
    {
        Do("quit");
        game.StandardInput.Close();
        for (string line; Log != null && (line = game.StandardOutput.ReadLine()) != null;) Log.Add(line);
        if (!game.WaitForExit(60000)) game.Kill();
        game = null;
    }

    /// <summary>Quits and starts the game again on the same save.</summary>
    public void Restart() { Quit(); Start(); }

    /// <summary>Quits, writes these ints into the save's current profile with the game's own Prefs and
    /// Encryptor, as the game saves them, and starts the game again. The save path and PlayerPrefs they
    /// go through are static, shared by the tests that run at once, so one test writes at a time.</summary>
    public void Saved(params (string key, int value)[] prefs)
    {
        Quit();
        lock (typeof(Player))
        {
            UnityEngine.Application.persistentDataPath = Save;
            Encryptor.CreateKeysIfNeed();
            foreach (var (key, value) in prefs) Prefs.SetInt(key, value);
        }
        Start();
    }

    public void Do(params string[] commands) { foreach (string c in commands) game.StandardInput.WriteLine(c); }

    /// <summary>The lines of one `screen`, the last its "screen NAME" line.</summary>
    public List<string> Screen()
    {
        Do("screen");
        var lines = new List<string>();
        string line;
        while ((line = game.StandardOutput.ReadLine()) != null && !line.StartsWith("screen ")) lines.Add(line);
        lines.Add(line ?? "screen (ended)");
        Log?.AddRange(lines);
        return lines;
    }

    /// <summary>Screens until one satisfies done, acting on the others (a wait where act does not act;
    /// with closeTips, a tip is closed instead, by a touch anywhere); the last screen.</summary>
    public List<string> Until(Func<List<string>, bool> done, Func<List<string>, bool> act, int rounds = 150, bool closeTips = true)
    {
        for (int i = 0; i < rounds; i++)
        {
            List<string> s = Screen();
            if (done(s)) return s;
            if (closeTips && Tips(s)) Do("tap 512 120", "wait 1");
            else if (!act(s)) Do("wait 1");
        }
        throw new Exception("not reached:\n" + string.Join("\n", Screen()));
    }

    /// <summary>Screens until one satisfies done, act on each of the others; the last screen.</summary>
    public List<string> Until(Func<List<string>, bool> done, Action<List<string>> act, int rounds)
    {
        return Until(done, s => { act(s); return true; }, rounds, false);
    }

    /// <summary>New game from the main menu, its comic skipped: level 1 is on.</summary>
    public void NewGame()
    {
        Do("wait 3", "type Bob", "tap 512 470", "wait 1", "tap 512 539", "wait 3");
        Until(s => s.Last() == "screen GameScreen" && s.Any(l => l.StartsWith("tower ")), s => Tap(s, "Skip"));
    }

    /// <summary>Taps the first enabled button labelled text, or whose texture's name is text, and waits 2 s; whether there was one.</summary>
    public bool Tap(List<string> s, string text)
    {
        foreach (string l in s)
        {
            Match m = Regex.Match(l, "^ui text at (-?\\d+ -?\\d+) .*\"\\s*" + text + "\\s*\"$");
            if (!m.Success || !s.Any(b => b.StartsWith("ui button at " + m.Groups[1].Value + " ")))
                m = Regex.Match(l, "^ui button at (-?\\d+ -?\\d+) .*tex \\S*/" + text + "$");
            if (m.Success)
            {
                Do("tap " + m.Groups[1].Value, "wait 2");
                return true;
            }
        }
        return false;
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

    /// <summary>Holds the lightning over up to three of the units shown (down just under the HUD strip, over the unit, up); whether any were shown.</summary>
    public bool Strike(List<string> s)
    {
        foreach (string[] w in Units(s).Take(3).Select(l => l.Split(' ')))
            Do("down " + w[3] + " " + Math.Min(int.Parse(w[4]), 660), "wait 0.4", "move " + w[3] + " " + w[4], "wait 0.5", "up " + w[3] + " " + w[4]);
        return Units(s).Count > 0;
    }

    public static List<string> Units(List<string> s) { return s.Where(l => l.StartsWith("unit ")).ToList(); }

    public static bool Tips(List<string> s) { return s.Any(l => l.Contains("\"Hide tips \"")); }

    public static bool Victory(List<string> s) { return s.Any(l => Regex.IsMatch(l, "^world (Flawless)?Victory")); }

    public void Dispose()
    {
        try { if (game != null) Quit(); } catch (Exception) { }
        if (!Keep && Directory.Exists(Save)) Directory.Delete(Save, true);
    }
}
