/*
 * Plays level 101 through host commands and checks what happens inside the level: the star count
 * and star gift, death and the automatic reset, winning and the victory window, pausing, and the
 * hint and invincible items. Each test steers by dragging the stick, runs frames with Tick and
 * calls HUD or window handlers by object path. The frame counts set how long each action lasts
 * before state is read from the game's managers and scene objects.
 */
using UnityEngine;
using Xunit;
using static LevelTests;

public class LevelEventTests
{
    /// <summary>
    /// The ShopType values as ints, the form GetCountByType and UseByType are called with here.
    /// </summary>
    private const int Hint = (int)ShopType.Hint, Shield = (int)ShopType.Invincible;

    /// <summary>
    /// Counts the HUD stars whose own object is active (activeSelf), whatever their parents' state.
    /// </summary>
    private static int StarsOnHud()
    {
        int count = 0;
        foreach (var star in Object.FindObjectOfType<WindowLevel>().Stars)
        {
            count += star.activeSelf ? 1 : 0;
        }
        return count;
    }

    [Fact]
    public void TenStarsFlyTheGiftWhichGrantsItsItems()
    {
        var game = Enter(101);
        Assert.False(game.IsOpen(Hud + "/UI/Gift"));
        // Later rounds begin with the HUD's replay handler and 5 frames; the first three steer for
        // 60 frames, the last for only 12, after which one star shows.
        for (int round = 0; round < 4; round++)
        {
            if (round > 0)
            {
                game.Do($"call {Hud} OnButtonReplayClick");
                game.Tick(5);
            }
            Steer(game, 300, 140, round < 3 ? 60 : 12);
            if (round == 0)
            {
                Assert.Equal(3, StarsOnHud());
                Assert.Contains(Object.FindObjectsOfType<AudioSource>(), s => s.clip != null && s.clip.name == "Sound/23");
            }
        }
        Assert.Equal(1, StarsOnHud());
        // The star tail effect is up right after the last round and gone 100 frames later, when
        // the gift shows.
        Assert.True(game.IsOpen("UIRoot/Popup/eff_star_get_tail(Clone)"));
        game.Tick(100);
        Assert.False(game.IsOpen("UIRoot/Popup/eff_star_get_tail(Clone)"));
        Assert.True(game.IsOpen(Hud + "/UI/Gift"));
        Assert.True(StarGift.Inst.IsCanGetGift());

        // Read first so the +3 checks hold whatever stock the save already has.
        int hints = ShopManager.Inst.GetCountByType(Hint), shields = ShopManager.Inst.GetCountByType(Shield);
        game.Do($"call {Hud} OnButtonGiftClick");
        game.Tick(2);
        Assert.Equal(hints + 3, ShopManager.Inst.GetCountByType(Hint));
        Assert.Equal(shields + 3, ShopManager.Inst.GetCountByType(Shield));
        Assert.False(game.IsOpen(Hud + "/UI/Gift"));
    }

    [Fact]
    public void DamageKillsThePlayerAndTheLevelResets()
    {
        var game = Enter(101);
        // Kept so the reset can be checked to bring the player back within 1 unit of it.
        Vector3 start = PlayerPosition;
        game.Do($"drag {Stick} 40 140");
        game.Tick(90);
        Assert.Null(Player.Main);
        Assert.True(Object.FindObjectOfType<Player>().FSM.IsInState("Die"));
        Assert.Equal(1, AchievementManager.Inst.GetValue(AchievementType.Dead));
        // Counted from the drag, the player is gone by frame 90, still gone at 200 and back by
        // 270, so the reset falls between frames 200 and 270.
        game.Tick(110);
        Assert.Null(Player.Main);
        game.Tick(70);
        Assert.NotNull(Player.Main);
        Assert.True(Vector2.Distance(start, PlayerPosition) < 1);
        Assert.True(LevelManager.Inst.IsBegin);

        // Leaving the level before the reset cancels it.
        game.Do($"drag {Stick} 40 140");
        game.Tick(90);
        // 90 + 200 frames runs past the 270 by which the player came back above, so finding no
        // Player here means no reset happened.
        GameManager.Inst.FSM.Switch("GameStateMain", "WindowLevelChoose");
        game.Tick(200);
        Assert.Null(Object.FindObjectOfType<Player>());
    }

    [Fact]
    public void TheSuccessStarWinsAndTheVictoryWindowRecordsIt()
    {
        var game = Enter(101);
        Steer(game, 300, 140, 150);
        game.Do($"drag {Stick} 140 40");
        game.Tick(90);
        Assert.True(game.IsOpen("WindowVictory"));
        Assert.Equal(3, ChapterManager.Inst.GetLevelStar(101));
        float seconds = ChapterManager.Inst.GetLevelData(101).Seconds;
        // The recorded time must lie between 3 and 6 seconds and appear on screen in GetTimeText's
        // form.
        Assert.InRange(seconds, 3f, 6f);
        Assert.Contains(GameUtil.GetTimeText(seconds), game.Screen());
        Assert.Contains(UnityEngine.Analytics.Analytics.Events, e => e.Key.Contains("Star"));

        int coins = ShopManager.Inst.GetCoin();
        game.Do("call UIRoot/Popup/WindowVictory OnButtonTVClick");
        game.Tick(120);
        // Coins are compared 120 frames on, so a reward given some frames after the click still
        // counts.
        Assert.True(ShopManager.Inst.GetCoin() > coins);
        game.Do("call UIRoot/Popup/WindowVictory OnButtonShareClick");
        game.Tick(10);
        Assert.Contains("ShareSDK", game.Log.ToString());

        game.Do("call UIRoot/Popup/WindowVictory OnButtonNextClick");
        game.Tick(10);
        Assert.Equal(102, LevelManager.Inst.GetLevelId());
        Assert.False(game.IsOpen("WindowVictory"));
    }

    [Fact]
    public void PauseFreezesTimeAndOffersResumeReplaySkipAndMenu()
    {
        var game = Enter(101);
        game.Do($"call {Hud} OnButtonPauseClick");
        // No frame is run: the pause handler sets timeScale to 0 at once.
        Assert.Equal(0, Time.timeScale);
        string time = game.Screen();
        game.Do($"drag {Stick} 300 140");
        game.Tick(60);
        Assert.Equal(time, game.Screen());
        game.Do("call UIRoot/Popup/WindowPause OnPlayButtonClick");
        Assert.Equal(1, Time.timeScale);
        game.Tick(30);
        game.Do("release " + Stick);
        Assert.NotEqual(time, game.Screen());

        Vector3 start = Object.FindObjectOfType<GameCamera>().StartPoint.Value;
        game.Do($"call {Hud} OnButtonPauseClick");
        game.Do("call UIRoot/Popup/WindowPause OnReplayButtonClick");
        game.Tick(5);
        Assert.True(Vector2.Distance(start, PlayerPosition) < 1);

        game.Do($"call {Hud} OnButtonPauseClick");
        game.Do("call UIRoot/Popup/WindowPause OnSettingButtonClick");
        Assert.True(game.IsOpen("WindowOption"));
        game.Do("call UIRoot/Popup/WindowPause OnSkipButtonClick");
        Assert.Equal(102, LevelManager.Inst.GetLevelId());
        game.Tick(470);
        game.Do($"call {Hud} OnButtonPauseClick");
        game.Do("call UIRoot/Popup/WindowPause OnMenuButtonClick");
        game.Tick(60);
        Assert.True(GameManager.Inst.FSM.IsInState("GameStateMain"));
        Assert.True(game.IsOpen("WindowLevelChoose"));
        // Leaving by the menu must also undo the pause's timeScale of 0.
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void HintUsesStockOrOpensTheShopAndReplaysTheRecording()
    {
        var game = Enter(101);
        game.Do("click UIRoot/Popup/Hint_player_effect(Clone)");
        Assert.Contains(ConfigManager.Inst.GetLanguage(3101), game.Screen());
        game.Do("call UIRoot/Popup/WindowHint OnClose");

        // With the stock used up, the click opens the shop with ToggleFire on instead.
        ShopManager.Inst.UseByType(Hint, 3);
        game.Do($"click {Hud}/UI/Hint");
        Assert.True(game.IsOpen("WindowShop"));
        Assert.True(game.Window<WindowShop>().ToggleFire.isOn);
        game.Do("call UIRoot/Popup/WindowShop OnClose");

        ShopManager.Inst.AddProp(301);
        game.Do($"click {Hud}/UI/Hint");
        // One click after AddProp(301) leaves 2; from the emptied stock that is 0 + 3 − 1, three
        // from the prop.
        Assert.Equal(2, ShopManager.Inst.GetCountByType(Hint));
        Assert.True(ChapterManager.Inst.GetLevelData(101).IsCanHint);
        Transform ghost = GameObject.Find("Hint(Clone)").transform;
        Vector3 at = ghost.position;
        game.Tick(30);
        Assert.NotEqual(at, ghost.position);

        game.Do($"click {Hud}/UI/Hint");
        Assert.False(game.IsOpen("Hint(Clone)"));
        game.Do($"click {Hud}/UI/Hint");
        Assert.Equal(2, ShopManager.Inst.GetCountByType(Hint));
        // A second click hides the ghost; a third shows it again without spending, the count
        // staying 2.
        Assert.True(game.IsOpen("Hint(Clone)"));
    }

    [Fact]
    public void InvincibleUsesStockOrOpensTheShopAndSurvivesDamage()
    {
        var game = Enter(101);
        // As with hints, an empty stock opens the shop, here with ToggleShield on; prop 401 and
        // one click then leave 2.
        ShopManager.Inst.UseByType(Shield, 3);
        game.Do($"click {Hud}/UI/Invincible");
        Assert.True(game.Window<WindowShop>().ToggleShield.isOn);
        game.Do("call UIRoot/Popup/WindowShop OnClose");

        ShopManager.Inst.AddProp(401);
        game.Do($"click {Hud}/UI/Invincible");
        Assert.Equal(2, ShopManager.Inst.GetCountByType(Shield));
        Assert.True(Player.Main.IsInvincible);
        Assert.True(Player.Main.InvincibleInEffect.activeSelf);
        game.Tick(70);
        Assert.True(Player.Main.InvincibleEffect.activeSelf);

        Steer(game, 40, 140, 120);
        Assert.NotNull(Player.Main);
        // The (40, 140) drag that killed the player in the damage test must leave it alive, with
        // no death recorded.
        Assert.Equal(0, AchievementManager.Inst.GetValue(AchievementType.Dead));
    }

    [Fact]
    public void WinningRightAfterAShieldThrowsNothing()
    {
        var game = Enter(101);
        ShopManager.Inst.AddProp(401);
        Steer(game, 300, 140, 150);
        game.Do($"drag {Stick} 140 40");
        game.Tick(40);
        // The shield is used 40 frames into the winning drag, which took 90 frames above; Do and
        // Tick fail on any logged exception.
        game.Do($"click {Hud}/UI/Invincible");
        game.Tick(110);
        Assert.True(game.IsOpen("WindowVictory"));
    }
}
