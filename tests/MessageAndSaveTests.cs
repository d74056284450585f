/*
 * Checks message boxes, toasts and saving. A box's yes or no goes to the callback given with it,
 * and a toast's text leaves the screen after some frames. The save test changes one value in each
 * manager, restarts, and reads every value back, with pay orders read straight from their file.
 */
using Xunit;

public class MessageAndSaveTests
{
    private const string Box = "UIRoot/Message/WindowMessageBox";

    [Fact]
    public void MessageBoxesAnswerTheirCallerAndToastsShowTheirText()
    {
        var game = new GameRun();
        bool? answer = null;
        // A two-button box passes false to its callback when No is pressed. The 3013 text appears
        // as a button label.
        WindowManager.Inst.MessageBox(3011, sure => answer = sure);
        Assert.Contains("Text=\"" + ConfigManager.Inst.GetLanguage(3013) + "\"", game.Screen());
        game.Do("call " + Box + " OnButtonNoClick");
        Assert.False(answer);
        // Opened with a third argument of true, the box passes true when Yes is pressed.
        WindowManager.Inst.MessageBox(3011, sure => answer = sure, true);
        game.Do("call " + Box + " OnButtonYesClick");
        Assert.True(answer);

        // A single-button box after a double one answers no earlier caller.
        answer = null;
        WindowManager.Inst.MessageBox(8018, 3021);
        Assert.Contains("Content=\"" + ConfigManager.Inst.GetLanguage(8018) + "\"", game.Screen());
        Assert.Contains("Text=\"" + ConfigManager.Inst.GetLanguage(3021) + "\"", game.Screen());
        game.Do("call " + Box + " OnButtonYesClick");
        Assert.False(game.IsOpen("WindowMessageBox"));
        Assert.Null(answer);

        // A toast shows its text, and it is gone within 150 frames.
        MessageManager.Inst.Show(8023);
        Assert.Contains(ConfigManager.Inst.GetLanguage(8023), game.Screen());
        game.Tick(150);
        Assert.DoesNotContain(ConfigManager.Inst.GetLanguage(8023), game.Screen());
    }

    [Fact]
    public void EverySaveIsReadByTheNextRun()
    {
        var game = new GameRun();
        // 400 coins minus the price of prop 102 leaves the 100 checked after the restart.
        ShopManager.Inst.AddCoin(400);
        ShopManager.Inst.BuyProp(102);
        ChapterManager.Inst.ChangeLevel(101, 2, 25f);
        ChapterManager.Inst.ChangeChapter(2, true);
        AchievementManager.Inst.AddValue(AchievementType.Dead, 1);
        PlayerManager.Inst.SetSkin(102);
        PayOrderManager.Inst.AddAlipayOrderId("order-kept");
        SoundManager.Inst.SoundOn = false;

        game.Restart();
        Assert.Equal(100, ShopManager.Inst.GetCoin());
        Assert.True(ShopManager.Inst.IsOwn(102));
        Assert.Equal(2, ChapterManager.Inst.GetLevelStar(101));
        Assert.True(ChapterManager.Inst.IsChapterUnlock(2));
        Assert.Equal(1, AchievementManager.Inst.GetValue(AchievementType.Dead));
        Assert.Equal(102, PlayerManager.Inst.GetSkin());
        Assert.False(SoundManager.Inst.SoundOn);
        // Order ids are read from the file at ORDER_DATA_PATH rather than through a manager.
        Assert.Contains("order-kept", FileUtil.Load<OrderData>(GameSetting.ORDER_DATA_PATH).AlipayOrderIdDict.Keys);
    }
}
