/*
 * Each button closes this window before opening another one: the achievements window, or the shop
 * on its coin tab from both the ads button and the shop button.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 没钱提示面板
/// </summary>
public class WindowGetMore : WindowBase
{
    public void OnAchievmentClick()
    {
        OnClose();
        WindowManager.Inst.OpenWindow("WindowAchievement", UILayer.Popup);
    }

    public void OnAdsClick()
    {
        OnClose();
        WindowManager.Inst.OpenWindow("WindowShop", UILayer.Popup, ShopToggleType.Coin);
    }

    public void OnShopClick()
    {
        OnClose();
        WindowManager.Inst.OpenWindow("WindowShop", UILayer.Popup, ShopToggleType.Coin);
    }
}
