/*
 * Grows a pool of GoldMoveItem clones on demand and starts each one moving when Begin is called.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 金币飞行特效: 复制 Count 个 GoldMoveItem, 从起点飞到终点
/// </summary>
public class GoldEffect : ComponentBase
{
    public GoldMoveItem Item;
    public int Count = 10;

    private List<GoldMoveItem> _itemList = new List<GoldMoveItem>();

    public void Begin(Vector3 from, Vector3 to)
    {
        gameObject.SetActive(true);
        for (int i = 0; i < Count; i++)
        {
            // Clones are made only when the pool is short: the first Begin with Count 10 makes
            // ten, and later calls reuse them.
            if (i >= _itemList.Count)
            {
                // Clones share the template's parent and keep its local transform.
                _itemList.Add(Instantiate(Item, Item.transform.parent, false));
            }
            _itemList[i].Move(from, to);
        }
    }
}
