/*
 * Checks the main menu and chapter choice by sending button calls and clicks to GameRun and
 * ticking frames until windows open, animations end or locks break. WithStars saves a won level
 * and restarts, which gives a save where Go leads to chapter choice rather than straight into a
 * level. The unlock test moves from the level list back to chapter choice and into a locked
 * chapter, then checks the coin price and the lock animation. Window state is read through IsOpen
 * and Window.
 */
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Main and Chapters are the UI paths of the main menu and the chapter choice window that the
    /// commands target.
    /// </summary>
    private const string Main = "UIRoot/Popup/WindowMain";
    private const string Chapters = "UIRoot/Popup/WindowChapterChoose";

    /// <summary> A save with a level won, so the main menu opens at once. </summary>
    private static GameRun WithStars()
    {
        var game = new GameRun();
        // The star is saved before Restart, and the returned run is the one that has read it.
        ChapterManager.Inst.ChangeLevel(101, 1, 30f);
        return game.Restart();
    }

    [Fact]
    public void MainMenuGoStartsTheFirstLevelOnANewSave()
    {
        var game = new GameRun();
        // 1200 frames bring a new save to the main menu, where Go skips chapter choice and enters
        // level 101.
        game.Tick(1200);
        game.Do("call " + Main + " OnButtonGoClick");
        game.Tick(60);
        Assert.True(GameManager.Inst.FSM.IsInState("GameStateLevel"));
        Assert.Equal(101, LevelManager.Inst.GetLevelId());
    }

    [Fact]
    public void MainMenuButtonsOpenTheirWindows()
    {
        var game = WithStars();
        game.Do("call " + Main + " OnButtonShopClick");
        Assert.True(game.IsOpen("WindowShop"));
        game.Do("call " + Main + " OnButtonAchievementClick");
        Assert.True(game.IsOpen("WindowAchievement"));
        game.Do("call " + Main + " OnButtonOptionClick");
        Assert.True(game.IsOpen("WindowOption"));
        // Once a level has stars, Go opens chapter choice after 60 frames and closes the main
        // window.
        game.Do("call " + Main + " OnButtonGoClick");
        game.Tick(60);
        Assert.True(game.IsOpen("WindowChapterChoose"));
        Assert.False(game.IsOpen("WindowMain"));
    }

    [Fact]
    public void ChapterChoiceBrowsesAndOpensLevelsOrTheUnlockWindow()
    {
        var game = WithStars();
        game.Do("call " + Main + " OnButtonGoClick");
        game.Tick(120);
        // One of chapter 1's 9 stars, from the result WithStars saved.
        Assert.Contains("StarCount=\"1/9\"", game.Screen());

        // BtnRight starts a ChapterAnimation that ends within 120 frames on chapter 2. That
        // chapter is locked, so BtnLock shows in place of BtnGo.
        game.Do("click " + Chapters + "/BtnRight");
        Assert.True(game.Window<ChapterAnimation>().IsPlaying);
        game.Tick(120);
        Assert.False(game.Window<ChapterAnimation>().IsPlaying);
        Assert.True(game.IsOpen(Chapters + "/Planets/Chapter_2"));
        Assert.True(game.IsOpen(Chapters + "/BtnLock"));
        Assert.False(game.IsOpen(Chapters + "/BtnGo"));

        // Trigger on a locked chapter opens the unlock window. It is closed again before moving
        // left.
        game.Do("click " + Chapters + "/Trigger");
        Assert.True(game.IsOpen("WindowUnlockChapter"));
        game.Do("call UIRoot/Popup/WindowUnlockChapter OnClose");

        // Back on chapter 1, Trigger opens the level list after 180 frames and closes chapter
        // choice.
        game.Do("call " + Chapters + " OnButtonLeftClick");
        game.Tick(120);
        Assert.True(game.IsOpen(Chapters + "/Planets/Chapter_1"));
        game.Do("click " + Chapters + "/Trigger");
        game.Tick(180);
        Assert.True(game.IsOpen("WindowLevelChoose"));
        Assert.False(game.IsOpen("WindowChapterChoose"));
    }

    [Fact]
    public void UnlockingAChapterWithCoinsBreaksTheLock()
    {
        var game = WithStars();
        game.Do("call " + Main + " OnButtonGoClick");
        game.Tick(120);
        game.Do("click " + Chapters + "/Trigger");
        game.Tick(180);
        // Chapter 1's list holds three items, which sets up the later count of two for chapter 2.
        Assert.Equal(3, game.Window<WindowLevelChoose>().GetComponentsInChildren<UILevelChooseItem>().Length);
        game.Do("call UIRoot/Popup/WindowLevelChoose OnButtonCloseClick");
        game.Tick(120);
        game.Do("click " + Chapters + "/BtnRight");
        game.Tick(120);
        game.Do("click " + Chapters + "/Trigger");

        // With too few coins the unlock button sends the player to WindowGetMore and chapter 2
        // stays locked.
        game.Do("click UIRoot/Popup/WindowUnlockChapter/Item1/UnlockButton");
        Assert.True(game.IsOpen("WindowGetMore"));
        Assert.False(ChapterManager.Inst.IsChapterUnlock(2));

        // After 600 coins are added, the same click unlocks chapter 2, leaves a balance of 100 and
        // closes the unlock window.
        ShopManager.Inst.AddCoin(600);
        game.Do("click UIRoot/Popup/WindowUnlockChapter/Item1/UnlockButton");
        Assert.True(ChapterManager.Inst.IsChapterUnlock(2));
        Assert.Equal(100, ShopManager.Inst.GetCoin());
        Assert.False(game.IsOpen("WindowUnlockChapter"));
        // The lock stays for the break animation and is gone after 90 frames, when BtnGo appears.
        Assert.True(game.IsOpen(Chapters + "/BtnLock"));
        game.Tick(90);
        Assert.False(game.IsOpen(Chapters + "/BtnLock"));
        Assert.True(game.IsOpen(Chapters + "/BtnGo"));

        game.Do("click " + Chapters + "/Trigger");
        game.Tick(180);
        Assert.True(game.IsOpen("WindowLevelChoose"));
        Assert.Equal(2, ChapterManager.Inst.CurrentChapterId);
        // The reused list shows only the new chapter's two levels.
        Assert.Equal(2, game.Window<WindowLevelChoose>().GetComponentsInChildren<UILevelChooseItem>().Length);
    }
}
