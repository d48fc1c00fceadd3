using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The tower's upgrades, research, skins and shop, from the hub between levels, with taps at the
/// points `screen` lists (the hub of level 1, 1024x768).
/// </summary>
public class UpgradeTests
{
    /// <summary>A save with a begun game (a name, New game: the comic); the next run's Play goes to the hub.</summary>
    static GameRun Begun()
    {
        var game = new GameRun();
        game.Play("wait 3", "type Bob", "tap 512 470", "wait 1", "tap 512 539", "wait 3");
        return game;
    }

    /// <summary>Play from the main menu, then the commands in the hub (its first tips closed).</summary>
    static string[] InHub(GameRun game, params string[] commands)
    {
        string output = game.Play(new[] { "wait 3", "tap 512 387", "wait 10", "tap 512 120", "wait 1", "tap 512 120", "wait 1" }.Concat(commands).ToArray());
        // What each `screen` printed, up to its "screen NAME" line; the lines printed before it too.
        return Regex.Matches(output, @"[\s\S]*?^screen \w+$", RegexOptions.Multiline).Select(m => m.Value).ToArray();
    }

    [Fact]
    public void UpgradeBoughtWithScoreRaisesTheTowerInTheNextLevel()
    {
        using GameRun game = Begun();
        string[] s = InHub(game,
            "tap 512 231", "wait 2", "tap 903 472", "wait 1",   // the tower's Upgrade; the card Max life
            "tap 512 142", "wait 2", "screen",                  // Upgrade: bought for $100 of the $300
            "tap 130 49", "wait 2", "screen",                   // Back: the hub
            "tap 894 49", "wait 3", "tap 512 120", "wait 1", "tap 894 49", "wait 5", "screen");  // Next, the missions' Next: level 1
        Assert.Contains("\"Max life \"", s[0]);
        Assert.Contains("\"Level: 2\"", s[0]);       // the next level to buy, at twice the price
        Assert.Contains("\"Cost: $200\"", s[0]);
        Assert.Contains("size 150x34 \"1\"", s[0]);   // the card's level
        Assert.Contains("\"200\"", s[0]);             // the money left
        Assert.Contains("\"1020/1020\"", s[1]);       // 20 more life
        Assert.Contains("tower at 512 384 life 1020/1020", s[2]);
    }

    [Fact]
    public void ResearchEndsWhenThePhoneClockPassesItsTime()
    {
        using GameRun game = Begun();
        // Lightning researches for 60 s of the phone's clock; its last second ticks 59 to 60 s after the tap.
        string[] s = InHub(game,
            "tap 512 231", "wait 2", "tap 121 472", "wait 1",   // the tower's Upgrade; the card Lightning
            "tap 512 142", "wait 2", "screen",                  // Upgrade: $150 paid, the research runs
            "wait 30", "tap 512 142", "wait 1", "screen",       // Upgrade again: finish it now for teslars?
            "tap 382 278", "wait 1", "wait 26.4", "screen",     // No; 60.5 s after the tap: done
            "tap 708 472", "wait 1", "tap 316 472", "wait 1", "screen");  // another card, then Lightning again
        Assert.Contains("\"150\"", s[0]);
        Assert.Contains("\"Level: 1\"", s[0]);
        Assert.Contains("Buy \"Lightning\"", s[1]);
        Assert.Contains("teslars", s[1]);
        Assert.DoesNotContain("completed", s[1]);
        Assert.Contains("\"upgradeLightning's  completed \"", s[2]);
        Assert.Contains("\"Level: 2\"", s[3]);
        Assert.Contains("\"Cost: 4 teslars\"", s[3]);   // $300 is more than the $150 left
        Assert.Contains("\"150\"", s[3]);
        Assert.Contains("\"10\"", s[3]);              // no teslars spent
    }

    [Fact]
    public void ResearchGoesOnAfterARestart()
    {
        using GameRun game = Begun();
        InHub(game, "tap 512 231", "wait 2", "tap 121 472", "wait 1", "tap 512 142", "wait 2");  // Lightning's research starts
        // The next run reads its end time from the save; the phone's clock of that run starts at
        // the wall clock, behind the first run's (which ran faster), so 100 s are enough.
        string[] s = InHub(game, "wait 100", "tap 512 231", "wait 2", "tap 121 472", "wait 1", "screen");
        Assert.Contains("\"Level: 2\"", s[0]);
        Assert.Contains("size 166x102 \"150\"", s[0]);   // paid once
    }

    [Fact]
    public void HubTipTakesTheFirstTapsOverTheHub()
    {
        using GameRun game = Begun();
        string[] s = Regex.Matches(game.Play("wait 3", "tap 512 387", "wait 10", "tap 344 443", "wait 1", "screen", "tap 130 49", "wait 2", "screen"),
            @"[\s\S]*?^screen \w+$", RegexOptions.Multiline).Select(m => m.Value).ToArray();
        Assert.Contains("at 344 443 size 40x40 tex NewMenuFinal/X1024/NewPopoutWindow/x", s[0]);   // its box ticked
        Assert.EndsWith("screen TransitionMenu", s[0]);
        Assert.DoesNotContain("Hide tips", s[1]);            // Back's tap closed the tip, not the hub
        Assert.EndsWith("screen TransitionMenu", s[1]);
    }

    [Fact]
    public void SkinBoughtWithTeslarsIsWornAndKept()
    {
        using GameRun game = Begun();
        string[] s = InHub(game,
            "tap 428 549", "wait 2", "tap 512 120", "wait 1",   // the tower's skin button (its tip closed): Blue
            "tap 512 178", "wait 1", "screen",                  // Buy: for 10 teslars?
            "tap 642 278", "wait 1", "screen",                  // Yes
            "tap 512 178", "wait 1", "tap 130 49", "wait 2", "screen",   // Use; Back: the hub
            "tap 428 549", "wait 2", "tap 828 536", "wait 1", "tap 512 178", "wait 1", "screen",  // Purple: Buy
            "tap 642 278", "wait 2", "screen");                 // Yes: the shop
        Assert.Contains("\"Blue\"", s[0]);
        Assert.Contains("Buy this skin for 10 teslars", s[0]);
        Assert.Contains("\"Use\"", s[1]);
        Assert.Contains("\"1120/1120\"", s[2]);       // the skin's bonus: three more levels of life and energy
        Assert.Contains("\"112/112\"", s[2]);
        Assert.Contains("size 166x90 \"0\"", s[2]);   // no teslars left
        Assert.Contains("\"Purple\"", s[3]);
        Assert.Contains("Not enough money.", s[3]);   // 40 teslars: the shop is offered
        Assert.EndsWith("screen Shop", s[4]);

        s = InHub(game, "tap 428 549", "wait 2", "screen");
        Assert.Contains("\"In use\"", s[0]);          // Blue, worn, in the next run
    }

    [Fact]
    public void TowerRepairedInTheLevelCostsItsMissingLife()
    {
        using GameRun game = Begun();
        string[] s = InHub(game, new[] { "tap 894 49", "wait 3", "tap 512 120", "wait 1", "tap 894 49", "wait 10" }  // Next, Next: level 1
            .Concat(Enumerable.Repeat(new[] { "tap 512 120", "wait 5" }, 5).SelectMany(c => c))                   // its tips closed; units hit the tower
            .Concat(new[] { "tap 972 736", "wait 2", "tap 510 49", "wait 2", "tap 512 120", "wait 1",             // pause, Repair: the hub in the level
                "tap 680 399", "wait 1", "screen", "tap 642 278", "wait 1", "screen" }).ToArray());               // repair: Yes
        int missing = 1000 - int.Parse(Regex.Match(s[0], @"^tower at \d+ \d+ life (\d+)/1000", RegexOptions.Multiline).Groups[1].Value);
        int price = int.Parse(Regex.Match(s[0], @"Repair the tower for \$(\d+)").Groups[1].Value);
        Assert.InRange(price, missing - 1, missing + 1);   // $1 a point of life in a level
        Assert.Contains("\"1000/1000\"", s[1]);
        Assert.Matches("size 166x102 \"(" + (299 - price) + "|" + (300 - price) + "|" + (301 - price) + ")\"", s[1]);
    }

    [Fact]
    public void ShopPurchaseIsRefusedUnpaidAndGrantsNothing()
    {
        using GameRun game = Begun();
        string[] s = InHub(game,
            "tap 320 49", "wait 2", "tap 147 288", "wait 1",    // Shop; Some teslars
            "tap 146 154", "wait 2", "screen",                  // Buy
            "tap 147 288", "wait 1", "tap 146 154", "wait 2", "screen");  // and again
        Assert.Contains("OpenIAB: purchase of tw2_inapp_4 not paid", s[0]);
        Assert.Contains("size 166x102 \"300\"", s[0]);
        Assert.Contains("size 166x90 \"10\"", s[0]);
        Assert.Contains("ui button at 146 272", s[0]);   // the items can be chosen again
        Assert.Contains("OpenIAB: purchase of tw2_inapp_4 not paid", s[1]);
        Assert.Contains("size 166x90 \"10\"", s[1]);
    }

    [Fact]
    public void ShopOfferedFromTheUpgradeMenuGoesBackToIt()
    {
        using GameRun game = Begun();
        string[] s = InHub(game,
            "tap 512 231", "wait 2", "tap 903 472", "wait 1",   // the tower's Upgrade; the card Max life
            "tap 512 142", "wait 2", "tap 512 142", "wait 2",   // bought for $100, then $200
            "tap 512 142", "wait 2", "tap 642 278", "wait 3",   // money short: Yes, for 3 teslars
            "tap 512 142", "wait 2", "tap 642 278", "wait 3",   // and for 4
            "tap 512 142", "wait 2", "tap 642 278", "wait 3", "screen",   // teslars short too: Yes, the shop
            "tap 130 49", "wait 3", "screen");                  // its Back
        Assert.EndsWith("screen Shop", s[0]);
        Assert.DoesNotContain("\"Upgrades \"", s[0]);
        Assert.Contains("ui button at 512 142 size 240x70", s[1]);   // the upgrade menu, working again
        Assert.EndsWith("screen UpgradeMenu", s[1]);
        Assert.Contains("size 166x90 \"3\"", s[1]);                // nothing granted
    }

    [Fact]
    public void MultiLightningHoldsALightningOnEachFinger()
    {
        using var p = new Player();
        p.NewGame();
        int without = TwoFingers(p);   // the second finger fires nothing
        // The profile as it is saved once the multi-lightning upgrade is bought.
        p.Saved(("upgradeMultiLightning", 1));
        p.Do("wait 3", "tap 512 387", "wait 3");
        int with = TwoFingers(p);
        Assert.Equal(1, without);
        Assert.Equal(2, with);
    }

    /// <summary>Once two units are in the level, a finger held on each; how many units lost life.</summary>
    static int TwoFingers(Player p)
    {
        List<string> s = p.Until(x => x.Last() == "screen GameScreen" && !Player.Tips(x) && Player.Units(x).Count >= 2, x => p.Tap(x, "Next"));
        string[][] u = Player.Units(s).Take(2).Select(l => l.Split(' ')).ToArray();
        for (int f = 0; f < 2; f++) p.Do("down " + u[f][3] + " " + Math.Min(int.Parse(u[f][4]), 660) + " " + f);
        for (int f = 0; f < 2; f++) p.Do("move " + u[f][3] + " " + u[f][4] + " " + f);
        p.Do("wait 0.3");
        s = p.Screen();
        for (int f = 0; f < 2; f++) p.Do("up " + u[f][3] + " " + u[f][4] + " " + f);
        return Player.Units(s).Count(l => !Regex.IsMatch(l, @"life (\d+)/\1$"));
    }
}
