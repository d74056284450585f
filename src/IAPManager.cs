/*
 * Formats shop prices from config with a yuan sign, and hands each purchase to a payment-choice
 * popup that receives the shop id and the callback.
 */
using System;
using UnityEngine;

public class IAPManager : SingletonTemplate<IAPManager> {
    public void Init() {
        
    }

    public string GetPrice(int shopId) {
        var t = DataManager.Inst.GetShop(shopId);
        return "¥" + t.rmb_price;
    }

    public void DoIapPurchase(int shopId, Action<bool> callback) {
        WindowManager.Inst.OpenWindow("WindowPayChoose", UILayer.Popup, shopId, callback);
    }
}
