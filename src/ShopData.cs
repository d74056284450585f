/*
 * Serializable shop save holding coins, the next TV time, owned items keyed by id and per-item
 * state keyed by id.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 商店存档
/// </summary>
[Serializable]
public class ShopData
{
    public int Coin;
    public long TVTime;     //电视下次可看的时间(秒)
    public Dictionary<int, ShopProp> PropDict = new Dictionary<int, ShopProp>();
    public Dictionary<int, ShopInfo> InfoDict = new Dictionary<int, ShopInfo>();

    /// <summary>
    /// 默认拥有的商品
    /// </summary>
    public ShopData()
    {
        // Reads the config table through DataManager.Inst, so that table must be loaded before a
        // new save is built. Every row with own == 1 starts with Count 1.
        foreach (var kv in DataManager.Inst.shopContainer.Dict)
        {
            if (kv.Value.own == 1)
            {
                var prop = new ShopProp(kv.Key);
                prop.Count = 1;
                PropDict[kv.Key] = prop;
            }
        }
    }
}
