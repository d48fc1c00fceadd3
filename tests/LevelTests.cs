using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// A story level played to its end from the main menu, the way a player does: reading `screen`
/// and touching what it shows (buttons by their labels, units by their screen points).
/// </summary>
public class LevelTests
{
    static bool Units(List<string> s) { return Player.Units(s).Count > 0; }

    [Fact]
    public void LightningWinsLevelOneAndLevelTwoStarts()
    {
        using var p = new Player();
        p.NewGame();
        // The lightning held over the units until won: no unit left and the victory banner over the tower.
        List<string> s = p.Until(Player.Victory, x => x.Last() == "screen GameScreen" && p.Strike(x));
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
        p.NewGame();
        List<string> s = p.Until(Units, x => false);
        p.Do("tap " + Player.At(s, "TeslaUIBar/pause1"), "wait 1");
        List<string> paused = p.Screen();
        p.Do("wait 3");
        Assert.Equal("screen SpecialsMenu", paused.Last());
        Assert.Equal(Player.Units(paused), Player.Units(p.Screen()));   // nothing moves while paused
        p.Do("tap " + Player.At(paused, "TeslaUIBar/pause1"), "wait 2");
        s = p.Screen();
        Assert.Equal("screen GameScreen", s.Last());
        Assert.NotEqual(Player.Units(paused), Player.Units(s));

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

    [Fact]
    public void SurvivalBegunAfterAStoryLevelInTheSameRunIsPlayed()
    {
        using var p = new Player();
        p.NewGame();
        List<string> s = p.Until(Units, x => false);
        p.Do("tap " + Player.At(s, "TeslaUIBar/pause1"), "wait 2", "tap 320 49", "wait 3", "tap 642 278", "wait 5");   // Main menu: Yes
        Assert.Equal("screen MainMenu", p.Screen().Last());
        p.Do("tap 512 239", "wait 5");                                                    // Survival
        // The lightning strikes: the HUD counts the kills.
        s = p.Until(x => x.Any(l => Regex.IsMatch(l, "size 224x16 \"[1-9]")), x => x.Last() == "screen GameScreen" && p.Strike(x), 60);
        Assert.Contains(s, l => l.StartsWith("tower at 512 384"));
    }

    [Fact]
    public void CameraTiltOptionTurnsTheLevelWithThePhone()
    {
        foreach (bool on in new[] { true, false })
        {
            using var p = new Player();
            p.Do("wait 3", "type Bob", "tap 512 470", "wait 1");
            if (on) p.Do("tap 117 455", "wait 3", "tap 611 250", "wait 1", "tap 130 49", "wait 3");   // Options: Camera tilt; Back
            p.Do("tap 512 539", "wait 3");
            p.Until(x => x.Last() == "screen GameScreen" && !Player.Tips(x) && Units(x), x => p.Tap(x, "Skip"));
            p.Do("tilt 0.5 0 -1", "wait 2");
            Assert.Equal(on, !p.Screen().Any(l => l.StartsWith("tower at 512 384 ")));   // the tower off the screen's middle
        }
    }
}
