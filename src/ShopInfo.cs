/*
 * Serializable per-item state with a can-buy flag and cooldown and time-limit end times.
 */
using System;

/// <summary>
/// 商品状态
/// </summary>
[Serializable]
public class ShopInfo
{
    public int Id;
    public bool IsCanBuy = true;
    public long Cooldown;   //冷却结束时间(秒)
    public long Countdown;  //限时结束时间(秒)

    public ShopInfo(int id)
    {
        Id = id;
    }
}
