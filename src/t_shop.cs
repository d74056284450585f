using System.Collections.Generic;

/// <summary> 商品表 (Resources/Config/t_shop.json) </summary>
public class t_shop
{
    public int id;
    public int type;            //ShopType
    public int buy_type;        //BuyType
    /// <summary>
    /// Shown only for SellByUser goods; Bought goods take their price from IAPManager instead.
    /// </summary>
    public int price;           //金币价格
    public string rmb_price;    //内购价格
    public string parameter;    //数量/金币/章节id/礼包内商品id(;分隔)
    public List<int> ban;       //购买后不能再买的商品
    public int own;             //1: 初始拥有
    public int name;
    public int text;
    public int hot_text;
    public string icon;
    public string show_pic;
    public int cooldown;        //视频购买后的冷却(秒)
    public int countdown;
}
