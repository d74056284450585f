/// <summary> 购买方式 </summary>
public enum BuyType
{
    SellByUser = 1, //金币
    Bought = 2,     //内购
    Video = 3,      //看视频
    CDKey = 4,      //兑换码
}
