using System;
using Xunit;

public class MenuTests
{
    /// <summary>What each `screen` command printed, in order (each ends with its "screen NAME" line).</summary>
    static string[] Screens(string output)
    {
        return output.Split(new[] { "\nscreen " }, StringSplitOptions.None);
    }

    [Fact]
    public void MainMenuButtonsOpenTheirScreensAndBackReturns()
    {
        using var game = new GameRun();
        // Taps at the tap points `screen` lists: Options, its Back; Help, Next, its Back; the studio link.
        string[] s = Screens(game.Play("wait 3", "type Bob", "wait 1",
            "tap 117 455", "wait 2", "screen", "tap 130 49", "wait 3", "screen",
            "tap 893 455", "wait 2", "screen", "tap 910 38", "wait 1", "screen", "tap 114 38", "wait 3", "screen",
            "tap 690 188", "wait 1"));

        Assert.StartsWith("OptionsMenu", s[1]);
        Assert.Contains("\"Sound \"", s[0]);
        Assert.Contains("\"Back \"", s[0]);
        Assert.StartsWith("MainMenu", s[2]);
        Assert.Contains("\"Name: Bob \"", s[1]);

        Assert.StartsWith("HelpMenu", s[3]);
        Assert.Contains("Touch an enemy to strike it", s[2]);
        Assert.StartsWith("HelpMenu", s[4]);
        Assert.Contains("\"Vandal\"", s[3]);
        Assert.Contains("NewHelpMenu/stickVandal", s[3]);
        Assert.StartsWith("MainMenu", s[5]);
        Assert.Contains("\"New game \"", s[4]);

        Assert.Contains("OpenURL http://www.brightlinegames.example", s[5]);
    }
}
