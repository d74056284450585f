/*
 * Plays full game runs through the GameRun harness to check achievement rewards, notifications
 * scheduled by shop cooldowns, a video ad during play and a death analytics event, asserting on
 * screen text, open windows and static manager state.
 */
using System.Linq;
using cn.sharesdk.unity3d;
using Xunit;

/// <summary> Achievements' window, notifications, ads and analytics. </summary>
public class ServiceTests
{
    [Fact]
    public void FinishedAchievementIsReceivedForItsCoins()
    {
        var game = new GameRun();
        game.Tick(1200);
        // Ten deaths fill the achievement at list index 3 to 10/10, which puts an element named
        // with language text 4104 on screen.
        AchievementManager.Inst.AddValue(AchievementType.Dead, 10);
        Assert.Contains("Name=\"" + ConfigManager.Inst.GetLanguage(4104) + "\"", game.Screen());
        game.Do("call UIRoot/Popup/WindowMain OnButtonAchievementClick");
        const string item = "UIRoot/Popup/WindowAchievement/List/Item(Clone)[3]";
        Assert.Contains("Progress=\"10/10\"", game.Screen());
        Assert.True(game.IsOpen("UIRoot/Popup/WindowAchievement/TrophyHint"));

        // An unfinished achievement pays nothing, while the finished one pays 50, is marked
        // received as id 4 and clears the trophy hint.
        game.Do("click UIRoot/Popup/WindowAchievement/List/Item(Clone)[0]/ButtonReceive");
        Assert.Equal(0, ShopManager.Inst.GetCoin());
        game.Do($"click {item}/ButtonReceive");
        Assert.Equal(50, ShopManager.Inst.GetCoin());
        Assert.True(AchievementManager.Inst.IsReceived(4));
        Assert.False(game.IsOpen("UIRoot/Popup/WindowAchievement/TrophyHint"));
        Assert.Contains("+50", game.Screen());
    }

    [Fact]
    public void CooldownsScheduleNotifications()
    {
        var game = ShopTests.OpenShop();
        Assert.Empty(LocalNotification.Notifications);
        game.Do($"click {ShopTests.Shop}/Tabs/ToggleCoin");
        game.Do($"click {ShopTests.Shop}/Items/Item(Clone)[2]/Buy");
        game.Do($"click {ShopTests.Shop}/TV");
        // The coin-row video and the TV each start a cooldown, giving two notifications: near
        // 1,800,000 ms for the TV and near 600,000 ms for the coin row. The ranges allow for
        // elapsed ticks.
        Assert.Equal(2, LocalNotification.Notifications.Count);
        var tv = LocalNotification.Notifications.Single(n => n.message == ConfigManager.Inst.GetLanguage(DataManager.Inst.notificationContainer.Dict[3].text));
        Assert.InRange(tv.delayMs, 1790_000, 1800_000);
        Assert.Contains(LocalNotification.Notifications, n => n.delayMs <= 600_000 && n.delayMs > 590_000);

        // A restart must neither drop nor duplicate them.
        game.Restart();
        Assert.Equal(2, LocalNotification.Notifications.Count);
    }

    [Fact]
    public void PlayScorePlaysAVideoAdAndDeathsAreReported()
    {
        var game = LevelTests.Enter(101);
        // Four pause-and-resume cycles must show a video ad.
        for (int i = 0; i < 4; i++)
        {
            game.Do($"call {LevelTests.Hud} OnButtonPauseClick");
            game.Do("call UIRoot/Popup/WindowPause OnPlayButtonClick");
        }
        Assert.Contains("TGSDK ShowAd YOUR_VIDEO_AD_SCENE_ID", game.Log.ToString());

        game.Do($"drag {LevelTests.Stick} 40 140");
        game.Tick(90);
        Assert.Contains(UnityEngine.Analytics.Analytics.Events, e => e.Key == "Dead");
    }
}
