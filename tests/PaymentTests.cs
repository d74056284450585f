/*
 * Checks paying for coin pack 501 and redeeming CD keys against GameRun.Server. Buy starts a
 * purchase through the chosen way and waits until the server holds exactly one new order. Each
 * test then decides whether the order is paid, and checks the purchase callback, the coin balance
 * and the saved order file. A restart checks the pending orders again.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class PaymentTests
{
    private const string PayChoose = "UIRoot/Popup/WindowPayChoose";

    /// <summary> Buys coin pack 501 in-app through the given way and waits until the server has the order. </summary>
    private static GameServer.Order Buy(GameRun game, string way, Action<bool> callback)
    {
        // Snapshot of the server's order ids. The new order is the only key not in it, and Single
        // fails if more than one appeared.
        var known = GameRun.Server.Orders.Keys.ToList();
        ShopManager.Inst.BuyProp(501, callback);
        // The pay choice window shows ¥6 as the price of pack 501.
        Assert.Contains("¥6", game.Screen());
        // way selects the OnAlipayClick or OnWeChatClick handler.
        game.Do($"call {PayChoose} On{way}Click");
        game.TickUntil(() => GameRun.Server.Orders.Keys.Except(known).Any());
        return GameRun.Server.Orders[GameRun.Server.Orders.Keys.Except(known).Single()];
    }

    [Theory]
    [InlineData("Alipay", "alipay")]
    [InlineData("WeChat", "weixin")]
    public void UnpaidOrderIsSavedAndGrantsNothing(string way, string kind)
    {
        var game = new GameRun();
        bool? paid = null;
        var order = Buy(game, way, success => paid = success);
        // Each way reports its own kind to the server: "alipay" or "weixin".
        Assert.Equal(kind, order.Kind);
        Assert.Equal("501", order.ShopId);
        // If the order is never marked paid, the callback gets false, no coins are added, and the
        // id stays in one of the saved order lists for later checks.
        game.TickUntil(() => paid != null);
        Assert.False(paid);
        Assert.Equal(0, ShopManager.Inst.GetCoin());
        var saved = FileUtil.Load<OrderData>(GameSetting.ORDER_DATA_PATH);
        Assert.Contains(order.Id, saved.AlipayOrderIdDict.Keys.Concat(saved.WeChatOrderIdDict.Keys));
    }

    [Fact]
    public void PaidOrderGrantsItsItemThroughTheCallback()
    {
        var game = new GameRun();
        // The flag makes the Android pay call report success, but the order still has to be marked
        // paid on the server before the callback gets true and 1000 coins arrive.
        AndroidJavaObject.PaySucceedsForTest = true;
        bool? paid = null;
        var order = Buy(game, "WeChat", success => paid = success);
        GameRun.Server.MarkPaid(order.Id);
        game.TickUntil(() => paid != null);
        Assert.True(paid);
        Assert.Equal(1000, ShopManager.Inst.GetCoin());
    }

    [Fact]
    public void PendingOrdersAreCheckedAtStartAndOldOnesDropped()
    {
        var game = new GameRun();
        var order = Buy(game, "Alipay", null);
        // The test waits until the order is saved before editing the file itself.
        game.TickUntil(() => FileUtil.Load<OrderData>(GameSetting.ORDER_DATA_PATH).AlipayOrderIdDict.ContainsKey(order.Id));
        Assert.Equal(0, ShopManager.Inst.GetCoin());
        var saved = FileUtil.Load<OrderData>(GameSetting.ORDER_DATA_PATH);
        // Unix seconds now minus 4 × 24 × 3600 = 345600 seconds, so the entry written here is four
        // days old.
        long fourDaysAgo = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds - 4 * 24 * 3600;
        saved.WeChatOrderIdDict["too-old"] = fourDaysAgo;
        FileUtil.Save(GameSetting.ORDER_DATA_PATH, saved);
        GameRun.Server.MarkPaid(order.Id);

        // At start the paid order grants 1000 coins and is removed, and the four-day-old entry is
        // dropped. A second restart followed by 120 frames still shows 1000, so the order is not
        // granted twice.
        game = game.Restart();
        game.TickUntil(() => ShopManager.Inst.GetCoin() == 1000);
        saved = FileUtil.Load<OrderData>(GameSetting.ORDER_DATA_PATH);
        Assert.DoesNotContain("too-old", saved.WeChatOrderIdDict.Keys);
        Assert.DoesNotContain(order.Id, saved.AlipayOrderIdDict.Keys);
        game.Restart().Tick(120);
        Assert.Equal(1000, ShopManager.Inst.GetCoin());
    }

    [Fact]
    public void CdKeyGrantsItsItemsOrShowsTheBadKeyMessage()
    {
        var game = ShopTests.OpenShop();
        // The fourth item on the coin tab leads to the CD key window.
        game.Do($"click {ShopTests.Shop}/Tabs/ToggleCoin");
        game.Do($"click {ShopTests.Shop}/Items/Item(Clone)[3]/Buy");
        game.Do("call UIRoot/Popup/WindowCDKeyReceive OnInputCDKeyButtonClick");
        game.Do("type UIRoot/Popup/WindowCDKeyInput/Input WELCOME");
        game.Do("call UIRoot/Popup/WindowCDKeyInput OnButtonSureClick");
        // WELCOME grants 1000 coins and six hints and opens the item-get window.
        game.TickUntil(() => ShopManager.Inst.GetCoin() == 1000);
        Assert.Equal(6, ShopManager.Inst.GetCountByType((int)ShopType.Hint));
        Assert.True(game.IsOpen("WindowItemGet"));

        game.Do("call UIRoot/Message/WindowItemGet OnClose");
        // An unknown key, an empty key and WELCOME used a second time each bring up message 8018
        // and grant nothing, so coins stay at 1000.
        foreach (string key in new[] { "NOSUCHKEY", "", "WELCOME" })
        {
            game.Do($"click {ShopTests.Shop}/Items/Item(Clone)[3]/Buy");
            game.Do("call UIRoot/Popup/WindowCDKeyReceive OnInputCDKeyButtonClick");
            game.Do("type UIRoot/Popup/WindowCDKeyInput/Input " + key);
            game.Do("call UIRoot/Popup/WindowCDKeyInput OnButtonSureClick");
            game.TickUntil(() => game.IsOpen("WindowMessageBox"));
            Assert.Contains(ConfigManager.Inst.GetLanguage(8018), game.Screen());
            game.Do("call UIRoot/Message/WindowMessageBox OnButtonYesClick");
        }
        Assert.Equal(1000, ShopManager.Inst.GetCoin());
    }
}
