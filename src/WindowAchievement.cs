/*
 * Lists every achievement from ConfigManager in AchievementItems cloned from a template. Shows the
 * trophy hint while AchievementManager reports that any reward can be claimed.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 成就列表: 每个成就一个 AchievementItem, 奖杯提示表示还有可领取的成就
/// </summary>
public class WindowAchievement : WindowBase
{
    public AchievementItem Item;
    public GameObject TrophyHint;

    private List<AchievementItem> _itemList = new List<AchievementItem>();

    public override void Init()
    {
        base.Init();

        _playOpenSound = 8;
    }

    public override void OnOpen(params object[] args)
    {
        base.OnOpen(args);

        var list = SingletonTemplate<ConfigManager>.Inst.GetAchievements();
        for (int i = 0; i < list.Count; i++)
        {
            GetItem(i).Init(list[i]);
        }
        RefreshTrophyHint();
    }

    public void RefreshTrophyHint()
    {
        TrophyHint.SetActive(SingletonTemplate<AchievementManager>.Inst.AnyAchievementCanReceive());
    }

    private AchievementItem GetItem(int index)
    {
        // Items are only ever added, so each reopen re-initialises the first list.Count items in
        // place.
        if (index >= _itemList.Count)
        {
            // 模板放在列表里, 复制到同一个父节点下
            var item = Instantiate(Item);
            item.transform.SetParent(Item.transform.parent, false);
            // The clone is activated explicitly, which lets the template itself stay inactive.
            item.gameObject.SetActive(true);
            _itemList.Add(item);
        }
        return _itemList[index];
    }
}
