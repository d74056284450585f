/// <summary>
/// 商品类型 (按位, ConfigManager.GetShopByType 用掩码查找)
/// </summary>
public enum ShopType
{
    Skin = 1,
    Tail = 2,
    Hint = 4,
    Invincible = 8,
    Coin = 16,
    Chapter = 32,
    Gift = 64,
    Tester = 128,
}
