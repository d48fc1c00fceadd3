using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Star missions and achievements, played the way a player does, in two runs on one save: the
/// first starts a new game and wins level 1 by lightning; the second opens the level select,
/// replays level 1 through its mission briefing (the specials tutorial on the way) and wins it
/// again, then presses the main menu's Achievements and Leaders buttons.
/// </summary>
public class MissionTests : IClassFixture<MissionTests.Story>
{
    public sealed class Story : IDisposable
    {
        /// <summary>Everything each run printed; the level select and briefing screens of run 2.</summary>
        public readonly List<string> Run1 = new List<string>(), Run2 = new List<string>();
        public List<string> Select, Briefing;
        readonly Player p = new Player();

        public Story()
        {
            p.Log = Run1;
            p.Do("wait 3", "type Bob", "tap 512 470", "wait 1", "tap 512 539", "wait 3");
            p.Until(s => s.Last() == "screen GameScreen" && s.Any(l => l.StartsWith("tower ")), s => Tap(s, "Skip"));
            Win();
            p.Quit();
            p.Log = Run2;
            p.Start();
            p.Do("wait 3");
            Tap(p.Screen(), "Play");
            Select = p.Screen();
            Tap(Select, "01");
            Briefing = p.Until(s => s.Last() == "screen MissionMenu", s => Tap(s, "Next"));
            p.Until(s => s.Last() == "screen GameScreen" && s.Any(l => l.StartsWith("unit ")), s => Tap(s, "Next"));
            List<string> menu = Win();
            Tap(menu, "Achievements");
            Tap(menu, "Leaders");
            p.Screen();
            p.Quit();
        }

        /// <summary>Taps the point of the text, if the screen shows it.</summary>
        bool Tap(List<string> s, string text)
        {
            Match m = s.Select(l => Regex.Match(l, "^ui text at (-?\\d+ -?\\d+) .*\"\\s*" + text + "\\s*\"$")).FirstOrDefault(x => x.Success);
            if (m != null) p.Do("tap " + m.Groups[1].Value, "wait 2");
            return m != null;
        }

        /// <summary>Taps the point of the first line matching the pattern.</summary>
        bool TapLine(List<string> s, string pattern)
        {
            string l = s.FirstOrDefault(x => Regex.IsMatch(x, pattern));
            if (l != null) p.Do("tap " + l.Split(' ')[3] + " " + l.Split(' ')[4], "wait 1");
            return l != null;
        }

        /// <summary>Plays the level to its victory (lightning on the units; the specials tutorial's
        /// steps when it asks), then the score screen's Main menu: the main menu's screen.</summary>
        List<string> Win()
        {
            p.Until(Player.Victory, s =>
            {
                if (s.Any(l => l.Contains("Tap pause"))) return TapLine(s, "^ui button at .*pause1$");
                if (s.Any(l => l.Contains("Tap a special"))) return TapLine(s, "^ui button at .*specialBack$");
                if (s.Any(l => l.Contains("Tap the ground"))) return TapLine(s, "go_special_enabled$") || TapLine(s, "^unit ");
                // The units nearest the tower first.
                return p.Strike(s.OrderBy(l => l.StartsWith("unit ") ? Math.Abs(int.Parse(l.Split(' ')[3]) - 512) + Math.Abs(int.Parse(l.Split(' ')[4]) - 384) : 0).ToList());
            });
            p.Do("tap 512 300", "wait 3");
            p.Until(s => Tap(s, "Main menu"), s => { p.Do("tap 512 300", "wait 2"); return true; });
            return p.Until(s => s.Last() == "screen MainMenu" && s.Any(l => l.StartsWith("ui button at")), s => false);
        }

        public void Dispose() { p.Dispose(); }
    }

    readonly Story story;

    public MissionTests(Story story) { this.story = story; }

    [Fact]
    public void AWonLevelsMissionGivesAStarKeptInTheLevelSelect()
    {
        // Level 1's attack mission (kill 10 without being hit) is done in play: the next run's level
        // select shows level 1 with its stars, one for the win, one a mission.
        string stars = story.Select.First(l => l.Contains("NewLevelSelectMenu/star_all"));
        Assert.Matches(" frame [23]/4$", stars);
        // The next mission's progress bar stays hidden outside the level.
        Assert.DoesNotContain(story.Select, l => l.Contains("progressBarsTex"));
        Assert.Contains(story.Briefing, l => l.Contains("\"Win the level \""));
    }

    [Fact]
    public void AnAchievementsProgressIsKeptAcrossRunsAndShown()
    {
        // Defender needs two wins without a hit: the first run counts one, the second completes it.
        Assert.DoesNotContain(story.Run1, l => l.Contains("achievement unlocked"));
        Assert.Contains("Play Games: achievement unlocked PLAY_GAMES_ACHIEVEMENT_ID_DEFENDER", story.Run2);
        int shown = story.Run2.IndexOf("Play Games achievements:");
        Assert.True(shown > 0 && story.Run2[shown + 1] == "  PLAY_GAMES_ACHIEVEMENT_ID_DEFENDER 100%", string.Join("\n", story.Run2.Skip(shown)));
        Assert.Contains(story.Run2, l => Regex.IsMatch(l, "^  1\\. Local Player [1-9]\\d*$"));
    }
}
