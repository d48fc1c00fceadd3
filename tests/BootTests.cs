/*
 * Boots the game twice on one save folder, checking that the first run reaches the main menu with
 * the name prompt and the second skips that prompt, then boots once under a Russian LANG to check
 * that the menu text is translated.
 */
using Xunit;

public class BootTests
{
    [Fact]
    public void BootReachesTheMainMenu()
    {
        using var game = new GameRun();
        string first = game.Play("wait 3", "screen");
        Assert.Contains("screen MainMenu", first);
        Assert.Contains("\"New game \"", first);
        Assert.Contains("Enter your", first);

        // A second run continues the same save: no name prompt any more.
        string second = game.Play("wait 3", "screen");
        Assert.Contains("\"New game \"", second);
        Assert.DoesNotContain("Enter your", second);
    }

    [Fact]
    public void BootUnderARussianLocaleShowsTheMenuInRussian()
    {
        using var game = new GameRun { Lang = "ru_RU.UTF-8" };
        string first = game.Play("wait 3", "screen");
        Assert.Contains("screen MainMenu", first);
        Assert.Contains("\"Новая  игра \"", first);
        Assert.Contains("Введите ваше", first);
    }
}
