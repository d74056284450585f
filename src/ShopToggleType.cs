/// <summary>
/// 商店页签, 值为该页商品类型的掩码 (ShopType)
/// </summary>
public enum ShopToggleType
{
    Attire = 3,     //皮肤 + 拖尾
    Fire = 4,       //提示
    Shield = 8,     //无敌
    Coin = 16,      //金币
    Unlock = 32,    //章节解锁
}
