/*
 * Owns the player's shop save: coin balance, owned item counts, per-item state and TV time. Init
 * loads it, and every change writes it back to disk. Purchases go through BuyProp, which charges
 * by the item's buy type and then calls AddProp. AddProp turns the item into coins, counts, a
 * chapter unlock or, for gifts, further AddProp calls, and publishes change events. GetProp and
 * GetInfo return new objects for unknown ids without storing them, so a change persists only
 * through ChangeProp or ChangeInfo.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Config;

public class ShopManager : SingletonTemplate<ShopManager>
{
    private ShopData _shopData;
    
    public void Init()
    {
        Load();
    }

    #region TV

    public long GetTVTime()
    {
        return _shopData.TVTime;
    }

    public void SetTVTime(long time)
    {
        _shopData.TVTime = time;
        Save();
    }
    
    #endregion

    /// <summary>
    /// 根据类型找道具
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public int GetCountByType(int type)
    {
        // Sums the counts of all owned items of the type, where -1 means unlimited and overrides
        // the sum. Counts 2 and 3 give 5, while 2 and -1 give -1.
        int count = 0;
        foreach (var kv in _shopData.PropDict)
        {
            var shop = DataManager.Inst.GetShop(kv.Key);
            //类型相同
            if (shop.type == type)
            {
                //不是无限
                if (kv.Value.Count != -1)
                {
                    count += kv.Value.Count;
                }
                //是无限直接返回
                else
                {
                    count = -1;
                    break;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// 使用对应的类型的道具
    /// </summary>
    /// <param name="type"></param>
    /// <param name="count"></param>
    /// <returns></returns> true：够用
    public bool UseByType(int type, int count)
    {
        // Draws from items of the type in dictionary order. Needing 4 from counts 3 and 2 empties
        // the first, leaving 1 still needed, and takes the second down to 1. Unlimited stock
        // succeeds without any change; too little stock returns false without any change.
        int propCount = GetCountByType(type);
        // 是无限
        if (propCount == -1)
        {
            return true;
        }
        // 不够用
        if (count > propCount)
        {
            return false;
        }
        
        // The values are copied into a list so the loop does not enumerate PropDict while
        // ChangeProp writes into it.
        var propList = new List<ShopProp>();
        foreach (var kv in _shopData.PropDict)
        {
            propList.Add(kv.Value);
        }

        for (int i = 0; i < propList.Count; i++)
        {
            var prop = propList[i];
            var shop = DataManager.Inst.GetShop(prop.Id);
            if (shop.type == type)
            {
                if (count <= prop.Count)
                {
                    prop.Count -= count;
                    ChangeProp(prop);
                    return true;
                }
                else
                {
                    count -= prop.Count;
                    // Emptied items stay in PropDict with count 0, so IsOwn still reports them as
                    // owned.
                    prop.Count = 0;
                    ChangeProp(prop);
                }
            }
        }

        return true;
    }
    
    public ShopProp GetProp(int id)
    {
        if (_shopData.PropDict.ContainsKey(id))
        {
            return _shopData.PropDict[id];
        }

        return new ShopProp(id);
    }

    /// <summary>
    /// 获取商品状态信息
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public ShopInfo GetInfo(int id)
    {
        if (_shopData.InfoDict.ContainsKey(id))
        {
            return _shopData.InfoDict[id];
        }
        return new ShopInfo(id);
    }

    /// <summary>
    /// 获取金币
    /// </summary>
    /// <returns></returns>
    public int GetCoin()
    {
        return _shopData.Coin;
    }

    /// <summary>
    /// 是否拥有该商品
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool IsOwn(int id)
    {
        // Ownership means the key is present in PropDict, not that the count is positive.
        return _shopData.PropDict.ContainsKey(id);
    }

    /// <summary>
    /// 增加金币
    /// </summary>
    /// <param name="coin"></param>
    public void AddCoin(int coin)
    {
        _shopData.Coin += coin;
        Save();
        EventAggregator.Inst.Publish(new OnCoinChanged(_shopData.Coin));
    }

    /// <summary>
    /// 减少金币失败时返回false
    /// </summary>
    /// <param name="coin"></param>
    public bool SubCoin(int coin)
    {
        // If the balance is below the price, coins stay untouched, false is returned and no event
        // is published.
        if (_shopData.Coin >= coin)
        {
            _shopData.Coin -= coin;
            Save();
            EventAggregator.Inst.Publish(new OnCoinChanged(_shopData.Coin));
            return true;
        }

        return false;
    }

    public void ChangeProp(ShopProp prop)
    {
        _shopData.PropDict[prop.Id] = prop;
        Save();
    }
    
    public void ChangeInfo(ShopInfo info)
    {
        _shopData.InfoDict[info.Id] = info;
        Save();
    }

    public void BuyProp(int id, System.Action<bool> callback = null)
    {
        // Coins are charged synchronously and the callback runs at once. Video and in-app
        // purchases grant the item only when their own callback reports success. A CD key only
        // opens its window and never invokes the callback.
        var shop = DataManager.Inst.GetShop(id);
        //个人出售的方式
        if (shop.buy_type == (int)BuyType.SellByUser)
        {
            bool isSuccess = ShopManager.Inst.SubCoin(shop.price);
            if (isSuccess)
            {
                BanShop(shop);
                AddProp(id);
                AnalyticsManager.Inst.BuyMode(id);
            }
            else
            {
                MessageManager.Inst.Show(8023);
            }
            callback?.Invoke(isSuccess);
        }
        // 广告视频
        else if (shop.buy_type == (int)BuyType.Video)
        {
            ADSManager.Inst.PlayVideo((success)=> 
            {
                if (success) 
                {
                    AddProp(id);
                    BanShop(shop);
                    var info = GetInfo(id);
                    // Cooldown is stored as an absolute second count from DateTime ticks. If the
                    // item is bought at second 5000 with a 600 s cooldown, 5600 is stored, and
                    // NotificationManager compares that value against the current time.
                    info.Cooldown = (long) new TimeSpan(DateTime.Now.Ticks).TotalSeconds + shop.cooldown;
                    ChangeInfo(info);
                    AnalyticsManager.Inst.BuyMode(id);
                }
                callback?.Invoke(success);
            }, true);
        }
        //内购
        else if (shop.buy_type == (int)BuyType.Bought)
        {
            IAPManager.Inst.DoIapPurchase(id, success =>
            {
                if (success)
                {
                    BanShop(shop);
                    AddProp(id);
                    AnalyticsManager.Inst.BuyMode(id);
                }
                callback?.Invoke(success);
            });
        }
        //游戏内置兑换码
        else if (shop.buy_type == (int)BuyType.CDKey)
        {
            WindowManager.Inst.OpenWindow("WindowCDKeyReceive", UILayer.Popup);
        }
    }

    private void BanShop(t_shop shop)
    {
        // Every id listed in ban is marked as not buyable; a null list bans nothing.
        if (shop.ban != null)
        {
            int count = shop.ban.Count;
            for (int i = 0; i < count; i++)
            {
                ShopInfo info = ShopManager.Inst.GetInfo(shop.ban[i]);
                info.IsCanBuy = false;
                ChangeInfo(info);
            }
        }
    }

    public void AddProp(int id)
    {
        var shop = DataManager.Inst.GetShop(id);
        //皮肤 || 拖尾
        if (shop.type == (int)ShopType.Skin || shop.type == (int)ShopType.Tail || shop.type == (int)ShopType.Tester)
        {
            var prop = GetProp(shop.id);
            prop.Count++;
            ChangeProp(prop);
            var notice = new OnPropChanged((ShopType)shop.type, prop.Count);
            EventAggregator.Inst.Publish(notice);
        }
        //道具(无限通过Count=-1表示）
        else if (shop.type == (int)ShopType.Hint || shop.type == (int)ShopType.Invincible)
        {
            if (string.IsNullOrEmpty(shop.parameter))
            {
                Debug.LogError("商品参数不能为空 : " + shop.id);
                return;
            }
            var prop = ShopManager.Inst.GetProp(shop.id);
            // 不是无限道具的话
            if (prop.Count != -1)
            {
                int count = int.Parse(shop.parameter);
                if (count != -1)
                {
                    prop.Count += count;
                }
                else
                {
                    prop.Count = count;
                }
                ChangeProp(prop);
                var notice = new OnPropChanged((ShopType)shop.type, prop.Count);
                EventAggregator.Inst.Publish(notice);
            }
        }
        //金币
        else if (shop.type == (int)ShopType.Coin)
        {
            if (string.IsNullOrEmpty(shop.parameter))
            {
                Debug.LogError("商品参数不能为空 : " + shop.id);
                return;
            }
            int coin = int.Parse(shop.parameter);
            AddCoin(coin);
        }
        //章节
        else if (shop.type == (int)ShopType.Chapter)
        {
            if (string.IsNullOrEmpty(shop.parameter))
            {
                Debug.LogError("商品参数不能为空 : " + shop.id);
                return;
            }
            int param = int.Parse(shop.parameter);
            ChapterManager.Inst.ChangeChapter(param, true);
        }
        //礼包
        else if (shop.type == (int)ShopType.Gift)
        {
            if (string.IsNullOrEmpty(shop.parameter))
            {
                Debug.LogError("商品参数不能为空 : " + shop.id);
                return;
            }
            // A gift parameter such as 101;102 grants each listed item through AddProp in turn, so
            // nested gifts expand recursively.
            var parameters = shop.parameter.Split(';');
            for (int i = 0; i < parameters.Length; i++)
            {
                int propId = int.Parse(parameters[i]);
                AddProp(propId);
            }
        }
    }

    private void Load()
    {
        _shopData = FileUtil.Load<ShopData>(GameSetting.SHOP_DATA_PATH);
        // Saving right after loading writes the loaded data straight back to SHOP_DATA_PATH.
        Save();
    }

    public void Clear()
    {
        // Clear resets the data in memory and deletes the file without writing a new one. The next
        // Save recreates the file.
        _shopData = new ShopData();
        System.IO.File.Delete(GameSetting.SHOP_DATA_PATH);
    }

    private void Save()
    {
        FileUtil.Save(GameSetting.SHOP_DATA_PATH, _shopData);
    }
}
