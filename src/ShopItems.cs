/*
 * Shows one shop tab as rows cloned from a template. Show fetches the tab's t_shop rows, fills in
 * icon, name and description, and hides leftover rows. Refresh runs from Show and from every
 * OnUpdate and rewrites each row's price text and Buy button state. Rows are reused across tabs,
 * and each Buy button buys the item at its row index in whatever list is current. _list and _rows
 * must stay index-aligned, because Refresh and OnBuy index both with the same number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 商店道具页: 一个页签的商品列表, 每行 Icon/Name/Desc/Price 和购买按钮 Buy
/// </summary>
public class ShopItems : ComponentBase, IUpdate
{
    public WindowShop Parent;
    public GameObject Item;

    private List<t_shop> _list = new List<t_shop>();
    private List<GameObject> _rows = new List<GameObject>();

    public void Show(ShopToggleType type)
    {
        gameObject.SetActive(true);
        // The toggle value is passed as the mask unchanged, so Attire (3) asks for the Skin (1)
        // and Tail (2) bits together.
        _list = SingletonTemplate<ConfigManager>.Inst.GetShopByType((int)type);
        for (int i = 0; i < _list.Count; i++)
        {
            GameObject row = GetRow(i);
            t_shop shop = _list[i];
            row.transform.Find("Icon").GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/" + shop.icon);
            row.transform.Find("Name").GetComponent<Text>().text = SingletonTemplate<ConfigManager>.Inst.GetLanguage(shop.name);
            row.transform.Find("Desc").GetComponent<Text>().text = SingletonTemplate<ConfigManager>.Inst.GetLanguage(shop.text);
        }
        // 多出来的行(上一个页签留下的)隐藏
        for (int i = _list.Count; i < _rows.Count; i++)
        {
            _rows[i].SetActive(false);
        }
        Refresh();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnUpdate()
    {
        Refresh();
    }

    /// <summary>
    /// 价格和能否购买: 被禁止的商品和冷却中的视频商品不能买
    /// </summary>
    private void Refresh()
    {
        // Local time in whole-scale seconds counted from DateTime's year-1 origin. Cooldown values
        // compared against it must use the same scale.
        long now = (long)new TimeSpan(DateTime.Now.Ticks).TotalSeconds;
        for (int i = 0; i < _list.Count; i++)
        {
            t_shop shop = _list[i];
            ShopInfo info = SingletonTemplate<ShopManager>.Inst.GetInfo(shop.id);
            string price = "";
            if (shop.buy_type == (int)BuyType.SellByUser)
            {
                price = shop.price.ToString();
            }
            else if (shop.buy_type == (int)BuyType.Bought)
            {
                price = SingletonTemplate<IAPManager>.Inst.GetPrice(shop.id);
            }
            else if (shop.buy_type == (int)BuyType.Video && info.Cooldown > now)
            {
                // A Video item still cooling down shows its remaining time instead of a price. For
                // example, a Cooldown 100 seconds past now gives GetCooldownText(100). A Video
                // item out of cooldown, or any unlisted buy type, keeps an empty price.
                price = GameUtil.GetCooldownText(info.Cooldown - now);
            }
            else if (shop.buy_type == (int)BuyType.CDKey)
            {
                price = SingletonTemplate<ConfigManager>.Inst.GetLanguage(2611);
            }
            _rows[i].transform.Find("Price").GetComponent<Text>().text = price;
            // The button is enabled only when the item is not banned and its cooldown has ended,
            // whatever its buy type.
            _rows[i].transform.Find("Buy").GetComponent<Button>().interactable = info.IsCanBuy && info.Cooldown <= now;
        }
    }

    private void OnBuy(int index)
    {
        t_shop shop = _list[index];
        // The row position is captured before buying so the coin effect starts from this row.
        Vector3 from = _rows[index].transform.position;
        // Only a successful purchase of a Coin-type item starts the parent's gold fly-to-text
        // effect.
        SingletonTemplate<ShopManager>.Inst.BuyProp(shop.id, success =>
        {
            if (success && shop.type == (int)ShopType.Coin)
            {
                Parent.GoldToText(from);
            }
        });
    }

    private GameObject GetRow(int index)
    {
        // Rows are only ever added, one per call, so indexes must be requested in ascending order
        // from 0, as Show does.
        if (index >= _rows.Count)
        {
            // 模板行放在列表里, 复制到同一个父节点下; 按钮按行号购买当前页签的商品
            GameObject row = Instantiate(Item, Item.transform.parent, false);
            row.transform.Find("Buy").GetComponent<Button>().onClick.AddListener(() => OnBuy(index));
            _rows.Add(row);
        }
        // Reactivates a row that Show hid while a shorter tab was displayed.
        _rows[index].SetActive(true);
        return _rows[index];
    }
}
