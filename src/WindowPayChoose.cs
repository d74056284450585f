/*
 * Offers two payment methods for one shop item. OnOpen takes the shop id in args[0] and a
 * completion callback in args[1], then shows the item's price on both buttons. Each button hands
 * the id and callback to its payment singleton and closes the window, which drops the callback.
 */
using System;
using UnityEngine.UI;

public class WindowPayChoose : WindowBase
{
    public Text AlipayPrice;
    public Text WeChatPrice;

    private int _shopId;
    private Action<bool> _callback;

    public override void OnOpen(params object[] args)
    {
        base.OnOpen(args);

        _shopId = (int)args[0];
        _callback = (Action<bool>)args[1];

        var shop = SingletonTemplate<DataManager>.Inst.GetShop(_shopId);
        // For an unknown shop id the callback is cleared and the price labels are left unchanged.
        if (shop == null)
        {
            _callback = null;
            return;
        }

        // Both labels show the same rmb_price after a yen sign.
        WeChatPrice.text = AlipayPrice.text = $"¥{shop.rmb_price}";
    }

    public void OnAlipayClick()
    {
        SingletonBehaviour<Alipay>.Inst.Pay(_shopId, _callback);
        OnClose();
    }

    public void OnWeChatClick()
    {
        SingletonBehaviour<WeChatPay>.Inst.Pay(_shopId, _callback);
        OnClose();
    }

    public override void OnClose()
    {
        base.OnClose();

        _callback = null;
    }
}
