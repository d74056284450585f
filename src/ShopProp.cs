using System;

/// <summary>
/// 拥有的商品及数量 (-1: 无限)
/// </summary>
[Serializable]
public class ShopProp
{
    public int Id;
    public int Count;

    public ShopProp(int id)
    {
        Id = id;
    }
}
