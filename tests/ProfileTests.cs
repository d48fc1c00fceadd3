using System;
using System.Linq;
using Xunit;

/// <summary>Profiles (typed names, select, rename, delete), options kept per profile, and the save across runs.</summary>
public class ProfileTests
{
    // Tap points read from `screen` (main menu, profile screen, options screen, the yes/no window).
    const string Profiles = "tap 893 268", Options = "tap 117 455", Back = "tap 130 49";
    const string New = "tap 714 49", Rename = "tap 533 49", Delete = "tap 894 49", Yes = "tap 642 278";
    const string FirstRow = "tap 500 606", SecondRow = "tap 500 536", Music = "tap 470 397";

    /// <summary>A first run: the first start's name prompt takes "Alice", then the profile screen adds "Bob" (now the current one).</summary>
    static readonly string[] AliceAndBob = { "wait 3", "type Alice", "wait 2", Profiles, "wait 3", New, "wait 2", "type Bob", "wait 2" };

    static bool Shows(string screen, string text) { return screen.Contains("\"" + text); }

    static bool Hears(string screen) { return screen.Contains("audio mainTheme"); }

    [Fact]
    public void ProfilesStayAfterARestartAndDeleteRemovesOne()
    {
        using var game = new GameRun();
        string[] first = game.Play(AliceAndBob.Concat(new[] { "screen", FirstRow, "wait 1", Back, "wait 3", "screen" }).ToArray())
            .Split("screen ProfileMenu");
        Assert.True(Shows(first[0], "Alice") && Shows(first[0], "Bob"), first[0]);
        Assert.Contains("Name: Alice", first[1]);

        // A new run lists both; Alice is renamed Ann, Bob is deleted.
        string[] second = game.Play("wait 3", Profiles, "wait 3", "screen", Rename, "wait 2", "type Ann", "wait 2",
            SecondRow, "wait 1", Delete, "wait 2", Yes, "wait 2", "screen").Split("screen ProfileMenu");
        Assert.True(Shows(second[0], "Alice") && Shows(second[0], "Bob"), second[0]);
        Assert.True(Shows(second[1], "Ann") && !Shows(second[1], "Bob"), second[1]);

        string third = game.Play("wait 3", Profiles, "wait 3", "screen");
        Assert.True(Shows(third, "Ann") && !Shows(third, "Bob") && !Shows(third, "Alice"), third);
    }

    [Fact]
    public void AnOptionStaysWithItsProfileAfterARestart()
    {
        using var game = new GameRun();
        // Bob switches the music off; selecting Alice again brings her music back.
        string[] first = game.Play(AliceAndBob.Concat(new[] { Back, "wait 3", Options, "wait 3", Music, "wait 1", "screen",
            Back, "wait 3", Profiles, "wait 3", FirstRow, "wait 1", Back, "wait 3", "screen" }).ToArray()).Split("screen OptionsMenu");
        Assert.False(Hears(first[0]), first[0]);
        Assert.True(Hears(first[1]) && first[1].Contains("Name: Alice"), first[1]);

        // A new run starts with Alice (music on); selecting Bob silences it, and his options screen shows it off.
        string[] second = game.Play("wait 3", "screen", Profiles, "wait 3", SecondRow, "wait 1", Back, "wait 3", "screen",
            Options, "wait 3", "screen").Split("screen MainMenu");
        Assert.True(Hears(second[0]), second[0]);
        Assert.True(second[1].Contains("Name: Bob") && !Hears(second[1]), second[1]);
        Assert.Contains(second[2].Split('\n'), l => l.EndsWith("NewOptionsMenu/3"));
    }

    [Fact]
    public void AnEmptyOrTakenNameMakesNoNewProfile()
    {
        using var game = new GameRun();
        // The first start's prompt names an empty profile "player"; the profile screen makes no new one without a name.
        string[] run = game.Play("wait 3", "type", "wait 2", Profiles, "wait 3", New, "wait 2", "type", "wait 2", "screen",
            New, "wait 2", "type player", "wait 2", "screen").Split("screen ProfileMenu");
        Assert.True(Shows(run[0], "player") && !run[0].Contains("yesnoBack"), run[0]);
        Assert.Single(run[0].Split('\n'), l => l.Contains("profileNameButTex"));
        // A taken name is refused.
        Assert.True(Shows(run[1], "A profile with this name already"), run[1]);
        Assert.Single(run[1].Split('\n'), l => l.Contains("profileNameButTex"));
    }
}
