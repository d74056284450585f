/*
 * Exercises the shop window opened from the main menu: tab item lists, coin and video purchases
 * with their disabled buttons, chapter unlocks, attire buying and equipping, and the TV reward.
 * OpenShop is also used by other test classes. BuyButton finds row n as child n+1 of Items, while
 * Buy clicks Item(Clone)[n].
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShopTests
{
    public const string Shop = "UIRoot/Popup/WindowShop";

    /// <summary> The shop opened from the main menu. </summary>
    public static GameRun OpenShop()
    {
        var game = new GameRun();
        // 1200 ticks let the opening film end so the main menu is open.
        game.Tick(1200);
        game.Do("call UIRoot/Popup/WindowMain OnButtonShopClick");
        game.Tick(2);
        return game;
    }

    private static Button BuyButton(int row)
    {
        return GameObject.Find(Shop + "/Items").transform.GetChild(row + 1).Find("Buy").GetComponent<Button>();
    }

    private static void Buy(GameRun game, int row)
    {
        game.Do($"click {Shop}/Items/Item(Clone)[{row}]/Buy");
        game.Tick(2);
    }

    [Fact]
    public void TabsListTheirItemsAndSellForCoinsAndVideoWithBans()
    {
        var game = OpenShop();
        Assert.True(game.IsOpen(Shop + "/Items/Item(Clone)"));
        foreach (var tab in new[] { ShopToggleType.Fire, ShopToggleType.Shield, ShopToggleType.Coin, ShopToggleType.Unlock })
        {
            game.Do($"click {Shop}/Tabs/Toggle{tab}");
            Transform items = GameObject.Find(Shop + "/Items").transform;
            int rows = 0;
            // Only active children count, so each tab must show exactly as many rows as config
            // lists for its type.
            for (int i = 0; i < items.childCount; i++)
            {
                rows += items.GetChild(i).gameObject.activeSelf ? 1 : 0;
            }
            Assert.Equal(ConfigManager.Inst.GetShopByType((int)tab).Count, rows);
        }
        game.Do($"click {Shop}/Tabs/ToggleAttire");
        game.Tick(2);
        Assert.True(game.IsOpen(Shop + "/Attire"));
        Assert.False(game.IsOpen(Shop + "/Items"));

        game.Do($"click {Shop}/Tabs/ToggleFire");
        // With no coins, Fire row 0 shows language text 8023 and grants nothing. After 100 coins
        // it grants three hints and spends all 100.
        Buy(game, 0);
        Assert.Contains(ConfigManager.Inst.GetLanguage(8023), game.Screen());
        Assert.Equal(0, ShopManager.Inst.GetCountByType((int)ShopType.Hint));
        ShopManager.Inst.AddCoin(100);
        Buy(game, 0);
        Assert.Equal(3, ShopManager.Inst.GetCountByType((int)ShopType.Hint));
        Assert.Equal(0, ShopManager.Inst.GetCoin());

        game.Do($"click {Shop}/Tabs/ToggleCoin");
        // Coin row 2 pays by video: it adds 100 coins, disables its button and shows a countdown
        // from 10:00 as its price.
        Buy(game, 2);
        Assert.Equal(100, ShopManager.Inst.GetCoin());
        Assert.False(BuyButton(2).interactable);
        Assert.Matches("Price=\"00:(09:5.|10:00)\"", game.Screen());

        game.Do($"click {Shop}/Tabs/ToggleUnlock");
        ShopManager.Inst.AddCoin(400);
        // With 400 more coins, Unlock row 0 opens chapter 2 and row 1 is disabled.
        Buy(game, 0);
        Assert.True(ChapterManager.Inst.IsChapterUnlock(2));
        Assert.False(BuyButton(1).interactable);
    }

    [Fact]
    public void SkinsAndTailsAreBoughtAndEquipped()
    {
        var game = OpenShop();
        game.Do($"click {Shop}/Tabs/ToggleAttire");
        game.Tick(2);
        // The first skin costs 300, so Buy without coins leaves skin 102 unowned.
        game.Do($"click {Shop}/Attire/Skins/Item(Clone)");
        Assert.Contains("Buy/Text=\"300\"", game.Screen());
        game.Do($"click {Shop}/Attire/Buy");
        Assert.False(ShopManager.Inst.IsOwn(102));

        ShopManager.Inst.AddCoin(600);
        // With 600 coins, the first click buys 102 while 101 stays worn, and the second click
        // equips it. A third click spends nothing and the button shows text 2612.
        game.Do($"click {Shop}/Attire/Buy");
        Assert.True(ShopManager.Inst.IsOwn(102));
        Assert.Equal(101, PlayerManager.Inst.GetSkin());
        game.Do($"click {Shop}/Attire/Buy");
        Assert.Equal(102, PlayerManager.Inst.GetSkin());
        game.Do($"click {Shop}/Attire/Buy");
        Assert.Equal(300, ShopManager.Inst.GetCoin());
        Assert.Contains("Buy/Text=\"" + ConfigManager.Inst.GetLanguage(2612) + "\"", game.Screen());

        // Tail row 1 takes two clicks to buy and wear and spends the last 300 coins. The loaded
        // skin stays 102.
        game.Do($"click {Shop}/Attire/Tails/Item(Clone)[1]");
        game.Do($"click {Shop}/Attire/Buy");
        game.Do($"click {Shop}/Attire/Buy");
        Assert.Equal(202, PlayerManager.Inst.GetTail());
        Assert.Equal(0, ShopManager.Inst.GetCoin());
        Assert.Equal("skin_102(Clone)", PlayerManager.Inst.LoadCurrentSkin().name);
    }

    [Fact]
    public void ShopTvPaysThenWaitsForItsCooldown()
    {
        var game = OpenShop();
        Assert.False(game.IsOpen(Shop + "/TV/Mask"));
        // The TV pays 100 once and then masks itself with a 30:00 countdown, so a second click
        // pays nothing.
        game.Do($"click {Shop}/TV");
        game.Tick(2);
        Assert.Equal(100, ShopManager.Inst.GetCoin());
        Assert.True(game.IsOpen(Shop + "/TV/Mask"));
        Assert.Matches("TV/Mask/Time=\"00:(29:5.|30:00)\"", game.Screen());
        game.Do($"click {Shop}/TV");
        Assert.Equal(100, ShopManager.Inst.GetCoin());
    }
}
