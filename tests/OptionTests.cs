/*
 * Checks the options window opened from the main menu: music and sound switches, the language
 * switch, link and page buttons, and deleting progress after a confirmation box. Each setting is
 * checked again after a restart to show that it was saved. Expected texts are looked up by
 * language id rather than written out, so they match whatever language is active.
 */
using UnityEngine;
using Xunit;

public class OptionTests
{
    private const string Option = "UIRoot/Popup/WindowOption";

    private static GameRun OpenOptions()
    {
        var game = new GameRun();
        // A new save needs 1200 frames to reach the main menu before the options button can be
        // called.
        game.Tick(1200);
        game.Do("call UIRoot/Popup/WindowMain OnButtonOptionClick");
        return game;
    }

    [Fact]
    public void SwitchesTurnMusicAndSoundOffAndSurviveARestart()
    {
        var game = OpenOptions();
        // The on and off labels are looked up by id, so the check holds whatever the current
        // language is.
        string on = ConfigManager.Inst.GetLanguage(3005), off = ConfigManager.Inst.GetLanguage(3006);
        Assert.Contains("Music/Text=\"" + on + "\"", game.Screen());
        game.Do("click " + Option + "/Music");
        game.Do("click " + Option + "/Sound");
        Assert.False(SoundManager.Inst.MusicOn);
        Assert.False(SoundManager.Inst.SoundOn);
        Assert.Contains("Music/Text=\"" + off + "\"", game.Screen());

        // After the restart both switches are still off, and one click on Music turns music on
        // again.
        game = game.Restart();
        Assert.False(SoundManager.Inst.MusicOn);
        Assert.False(SoundManager.Inst.SoundOn);
        game.Tick(1200);
        game.Do("call UIRoot/Popup/WindowMain OnButtonOptionClick");
        game.Do("click " + Option + "/Music");
        Assert.True(SoundManager.Inst.MusicOn);
    }

    [Fact]
    public void LanguageSwitchRelabelsEveryText()
    {
        var game = OpenOptions();
        // The first label's text is kept from before the switch to show later that it changed.
        string chinese = Object.FindObjectOfType<UILanguage>().GetComponent<UnityEngine.UI.Text>().text;
        game.Do("click " + Option + "/Language/English");
        Assert.Equal(ConfigManager.LanguageType.English, ConfigManager.Inst.CurLanguageType);
        // Each UILanguage label must show the text for its own Id in the new language.
        foreach (UILanguage label in Object.FindObjectsOfType<UILanguage>())
        {
            Assert.Equal(ConfigManager.Inst.GetLanguage(label.Id), label.GetComponent<UnityEngine.UI.Text>().text);
        }
        Assert.NotEqual(chinese, Object.FindObjectOfType<UILanguage>().GetComponent<UnityEngine.UI.Text>().text);
        // The language choice is still set after a restart.
        game.Restart();
        Assert.Equal(ConfigManager.LanguageType.English, ConfigManager.Inst.CurLanguageType);
    }

    [Fact]
    public void LinksAndPagesOpen()
    {
        var game = OpenOptions();
        game.Do("call " + Option + " OnButtonAboutClick");
        Assert.True(game.IsOpen("WindowAbout"));
        game.Do("call " + Option + " OnButtonMoreGamesClick");
        Assert.True(game.IsOpen("WindowMoreGames"));
        // Clearing the list first means only the grade and social-page buttons are counted, and
        // each opens one URL.
        Application.OpenedURLs.Clear();
        game.Do("call " + Option + " OnButtonGradeClick");
        game.Do("call " + Option + " OnButtonFacebookClick");
        Assert.Equal(2, Application.OpenedURLs.Count);
    }

    [Fact]
    public void DeletingAllProgressAsksFirst()
    {
        var game = OpenOptions();
        ShopManager.Inst.AddCoin(50);
        ChapterManager.Inst.ChangeLevel(101, 2, 20f);

        // Delete asks first, and answering No keeps the 50 coins.
        game.Do("call " + Option + " OnButtonDeleteClick");
        Assert.True(game.IsOpen("WindowMessageBox"));
        game.Do("call UIRoot/Message/WindowMessageBox OnButtonNoClick");
        Assert.Equal(50, ShopManager.Inst.GetCoin());

        game.Do("call " + Option + " OnButtonDeleteClick");
        // Answering Yes resets coins and stars to zero and returns to the main window. The restart
        // shows the wiped state was saved.
        game.Do("call UIRoot/Message/WindowMessageBox OnButtonYesClick");
        Assert.Equal(0, ShopManager.Inst.GetCoin());
        Assert.Equal(0, ChapterManager.Inst.GetAllStar());
        Assert.True(game.IsOpen("WindowMain"));
        game.Restart();
        Assert.Equal(0, ShopManager.Inst.GetCoin());
    }
}
