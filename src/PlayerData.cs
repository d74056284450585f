/*
 * Holds the player's saved settings. The constructor sets the default skin and tail from the shop
 * config, so DataManager must be loaded before a PlayerData is created.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 玩家存档
/// </summary>
[Serializable]
public class PlayerData
{
    public int CurrentSkin; //当前皮肤
    public int CurrentTail; //当前拖尾
    public bool IsGrade;    //是否已经好评
    public DateTime LastShareDate;  //最后一次分享时间
    public ConfigManager.LanguageType LanguageType = ConfigManager.LanguageType.Chinese;//当前语言
    
    /// <summary>
    /// 默认配置
    /// </summary>
    public PlayerData()
    {
        foreach (var kv in DataManager.Inst.shopContainer.Dict)
        {
            // Among config entries with own == 1, the last one of each type in enumeration order
            // wins.
            if (kv.Value.type == (int)ShopType.Skin && kv.Value.own == 1)
            {
                CurrentSkin = kv.Key;
            }else if (kv.Value.type == (int)ShopType.Tail && kv.Value.own == 1)
            {
                CurrentTail = kv.Key;
            }
        }
    }
}
