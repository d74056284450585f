/*
 * Drives the game frame by frame through GameRun to check level play: entering a level, running
 * and jumping on a planet, vortexes, bubbles, moving planets and crawlers, guide lights, and the
 * idle sleep states. Enter, Steer and PlayerPosition are shared helpers that the other test
 * classes can call. Inputs go in as text commands to GameRun.Do, and Tick advances a given number
 * of frames. State lives in the game's singleton managers, so each check reads them right after
 * the frames that should change them.
 */
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Hud is the root of the in-level window, and Stick is the joystick's back image, which the
    /// drag and release commands target.
    /// </summary>
    public const string Hud = "UIRoot/Popup/WindowLevel";
    public const string Stick = Hud + "/UI/Joystick/Back";

    /// <summary> Enters a level as a tap in the level list does and waits until play begins. </summary>
    public static GameRun Enter(int levelId)
    {
        var game = new GameRun();
        // Switching the state machine straight to the level skips the menus. The 330 frames cover
        // the intro, which the first test times as 1 + 329 frames while the player is disabled.
        GameManager.Inst.FSM.Switch("GameStateLevel", levelId);
        game.Tick(330);
        // Only level 101 shows a ready hint that has to be clicked before play goes on. Level 102
        // begins without one.
        if (levelId == 101)
        {
            game.Do("click UIRoot/Popup/Hint_ready_101(Clone)");
        }
        // 140 more frames bring the level to IsBegin, the same wait the first test uses after the
        // intro.
        game.Tick(140);
        Assert.True(LevelManager.Inst.IsBegin);
        return game;
    }

    /// <summary> Holds the joystick towards a screen point for some frames. </summary>
    internal static void Steer(GameRun game, int x, int y, int frames)
    {
        // The stick stays held for exactly the given number of frames, and the release stops the
        // input before the caller's next command.
        game.Do($"drag {Stick} {x} {y}");
        game.Tick(frames);
        game.Do("release " + Stick);
    }

    /// <summary>
    /// Reads Player.Main, so it only has a meaning once a level has been entered.
    /// </summary>
    public static Vector3 PlayerPosition => Player.Main.transform.position;

    [Fact]
    public void LevelListTapStartsTheLevelAfterTheIntro()
    {
        var game = new GameRun();
        // The stars for level 102 are written before the restart, so the reloaded save shows 2 of
        // chapter 1's 9 stars.
        ChapterManager.Inst.ChangeLevel(102, 2, 20f);
        game = game.Restart();
        // A level without a ready hint still gives its items.
        DataManager.Inst.GetLevel(102).item = new System.Collections.Generic.List<int> { 301 };
        game.Do("call UIRoot/Popup/WindowMain OnButtonGoClick");
        game.Tick(120);
        game.Do("click UIRoot/Popup/WindowChapterChoose/Trigger");
        game.Tick(180);
        // One child of the grid is not a level item, so subtracting it leaves the three levels of
        // chapter 1.
        Assert.Equal(3, GameObject.Find("UIRoot/Popup/WindowLevelChoose/Grid").transform.childCount - 1);
        Assert.Contains("StarCount=\"2/9\"", game.Screen());
        // Child 2 is the level 102 item, the same one clicked as Item(Clone)[1] below. With 2
        // stars it lights Star2 but not Star3.
        var second = GameObject.Find("UIRoot/Popup/WindowLevelChoose/Grid").transform.GetChild(2);
        Assert.True(second.Find("Star2").gameObject.activeSelf);
        Assert.False(second.Find("Star3").gameObject.activeSelf);

        game.Do("click UIRoot/Popup/WindowLevelChoose/Grid/Item(Clone)[1]");
        Assert.True(GameManager.Inst.FSM.IsInState("GameStateLevel"));
        Assert.Equal(102, LevelManager.Inst.GetLevelId());
        // The player stays disabled for the whole intro.
        Assert.False(Object.FindObjectOfType<Player>().enabled);
        // The intro spins the player nearly ten turns in 3 s, about 20 degrees a frame.
        game.Tick(1);
        Assert.InRange(Object.FindObjectOfType<Player>().transform.rotation.eulerAngles.z, 10f, 30f);
        // 1 + 329 = 330 frames, the intro length Enter also waits.
        game.Tick(329);
        Assert.True(Player.Main.enabled);
        Assert.Equal("PlanetA", Player.Main.Attractor.Surface.name);
        game.Tick(140);
        Assert.True(LevelManager.Inst.IsBegin);
        Assert.True(game.IsOpen(Hud + "/UI"));
        // The item list set for level 102 above is granted when play begins, giving three hints
        // and marking the level received.
        Assert.Equal(3, ShopManager.Inst.GetCountByType((int)ShopType.Hint));
        Assert.True(ChapterManager.Inst.GetLevelData(102).IsReceive);
    }

    [Fact]
    public void JoystickRunsAlongTheSurfaceAndJumpFliesAndLands()
    {
        var game = Enter(101);
        string time = GameObject.Find(Hud + "/UI/Time").GetComponent<UnityEngine.UI.Text>().text;
        Vector3 start = PlayerPosition;
        // Pushing the stick right shows the direction arrow after 40 frames. Over 60 held frames
        // the player moves more than 3 units in x while staying grounded (height under 0.1),
        // flowers appear and the timer text changes.
        game.Do($"drag {Stick} 300 140");
        game.Tick(40);
        Assert.True(Player.Main.Arrow.gameObject.activeInHierarchy);
        game.Tick(20);
        game.Do("release " + Stick);
        Assert.True(PlayerPosition.x > start.x + 3);
        Assert.InRange(Player.Main.Attractor.Height, 0f, 0.1f);
        Assert.True(Object.FindObjectsOfType<Flower>().Length > 0);
        Assert.NotEqual(time, GameObject.Find(Hud + "/UI/Time").GetComponent<UnityEngine.UI.Text>().text);

        // One jump press lifts the player over 2 units within 20 frames, and 90 more frames land
        // it back on PlanetA.
        game.Do("down " + Hud + "/UI/Jump");
        game.Tick(20);
        Assert.True(Player.Main.Attractor.Height > 2);
        game.Tick(90);
        Assert.InRange(Player.Main.Attractor.Height, 0f, 0.1f);
        Assert.Equal("PlanetA", Player.Main.Attractor.Surface.name);
    }

    [Fact]
    public void VortexCarriesAndLaunchesThePlayer()
    {
        var game = Enter(102);
        // In level 102 a jump from the start lands on a vortex within 60 frames, and the vortex
        // moves the player over the next 20.
        game.Do("down " + Hud + "/UI/Jump");
        game.Tick(60);
        Assert.Equal(SurfaceType.Vortex, Player.Main.Attractor.Surface.Type);
        Vector3 carried = PlayerPosition;
        game.Tick(20);
        Assert.NotEqual(carried, PlayerPosition);
        // A second jump leaves the vortex and lands on PlanetA, and the UseVortex counter reads 1.
        game.Do("down " + Hud + "/UI/Jump");
        game.Tick(150);
        Assert.Equal("PlanetA", Player.Main.Attractor.Surface.name);
        Assert.Equal(1, AchievementManager.Inst.GetValue(AchievementType.UseVortex));
    }

    [Fact]
    public void BubbleCarriesThePlayerAndPops()
    {
        var game = Enter(102);
        // Steering towards (40,140) for 180 frames, settling for 30 and then jumping puts the
        // player into a bubble.
        Steer(game, 40, 140, 180);
        game.Tick(30);
        game.Do("down " + Hud + "/UI/Jump");
        game.Tick(40);
        Bubble first = Object.FindObjectOfType<Bubble>();
        Assert.Same(Player.Main, first.Player);
        // A carrying bubble that touches another hands the player over, which keeps the lift.
        Bubble bubble = Object.Instantiate(first.gameObject).GetComponent<Bubble>();
        // The clone is placed 4.7 units right of the player so that it touches the carrying bubble
        // within 5 frames.
        bubble.transform.position = PlayerPosition + new Vector3(4.7f, 0);
        game.Tick(5);
        Assert.Null(first.Player);
        Assert.Same(Player.Main, bubble.Player);
        Assert.Equal(bubble.JumpImpulse, Player.Main.Attractor.JumpImpulse);
        // With OnHurt set, the next jump frees the player within 2 frames. 30 frames later no
        // bubble is left and the victory window is open.
        bubble.OnHurt = true;
        game.Do("down " + Hud + "/UI/Jump");
        game.Tick(2);
        Assert.Null(bubble.Player);
        game.Tick(30);
        Assert.Null(Object.FindObjectOfType<Bubble>());
        Assert.True(game.IsOpen("WindowVictory"));
    }

    [Fact]
    public void PlanetsAndCrawlersMoveAndGuideLightsShine()
    {
        var game = Enter(101);
        // Level 101 starts with the joystick guide light. After 150 frames of steering it gives
        // way to the jump guide light.
        Assert.True(game.IsOpen(Hud + "/UI/JoystickLight"));
        Steer(game, 300, 140, 150);
        Assert.False(game.IsOpen(Hud + "/UI/JoystickLight"));
        Assert.True(game.IsOpen(Hud + "/UI/JumpLight"));

        game = Enter(103);
        // In level 103, PlanetB moves within 60 frames yet stays within 0.2 units of the
        // 103_Map/PlanetB object, and the AutoMove crawler moves too.
        Vector3 planet = GameObject.Find("103/PlanetB").transform.position;
        Vector3 crawler = Object.FindObjectOfType<AutoMove>().transform.position;
        game.Tick(60);
        Assert.NotEqual(planet, GameObject.Find("103/PlanetB").transform.position);
        Assert.True(Vector2.Distance(GameObject.Find("103/PlanetB").transform.position, GameObject.Find("103_Map/PlanetB").transform.position) < 0.2f);
        Assert.NotEqual(crawler, Object.FindObjectOfType<AutoMove>().transform.position);
    }

    [Fact]
    public void AnIdlePlayerFallsAsleepAndWakesWhenMoved()
    {
        var game = Enter(102);
        // After 60 idle frames the player is in emo_sleep_start and after 180 more in emo_sleep.
        // Ten frames of steering wake it, and 120 frames later it is in emo_normal.
        game.Tick(60);
        Assert.True(Player.Main.FSM.IsInState("emo_sleep_start"));
        game.Tick(60 * 3);
        Assert.True(Player.Main.FSM.IsInState("emo_sleep"));
        Steer(game, 300, 140, 10);
        Assert.False(Player.Main.FSM.IsInState("emo_sleep"));
        game.Tick(120);
        Assert.True(Player.Main.FSM.IsInState("emo_normal"));
    }
}
