using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Runs the game the way a player does: the start (Game.dll) with commands on standard input and
/// a save folder of the test's own, and gives back what it printed on standard output.
/// </summary>
public sealed class GameRun : IDisposable
{
    public readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));

    public string Play(params string[] commands)
    {
        var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Game.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        start.Environment["GAME_SAVE_DIR"] = SaveDir;
        using Process game = Process.Start(start);
        game.ErrorDataReceived += (s, e) => { };
        game.BeginErrorReadLine();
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
