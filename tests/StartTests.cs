/*
 * Checks that a new save plays the film before the main menu, and that once a level is recorded, a
 * restart opens the main menu directly.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void NewSavePlaysTheFilmThenOpensTheMainMenu()
    {
        var game = new GameRun();
        Assert.True(game.IsOpen("WindowFilm"));
        Assert.False(game.IsOpen("WindowMain"));
        game.Tick(1200);
        Assert.True(game.IsOpen("WindowMain"));

        ChapterManager.Inst.ChangeLevel(101, 2, 20f);
        var again = game.Restart();
        Assert.True(again.IsOpen("WindowMain"));
        Assert.False(again.IsOpen("WindowFilm"));
    }
}
