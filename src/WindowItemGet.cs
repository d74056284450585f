/*
 * On open, looks up the t_shop row for the int id in args[0] through DataManager, then shows its
 * icon from Sprite/ and its localised name.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 获得道具: args[0] 商品id, 显示图标和名字
/// </summary>
public class WindowItemGet : WindowBase
{
    public Image Icon;
    public Text Name;

    public override void Init()
    {
        base.Init();

        _playOpenSound = 8;
    }

    public override void OnOpen(params object[] args)
    {
        base.OnOpen(args);

        t_shop shop = SingletonTemplate<DataManager>.Inst.GetShop((int)args[0]);
        Icon.sprite = Resources.Load<Sprite>("Sprite/" + shop.icon);
        Name.text = SingletonTemplate<ConfigManager>.Inst.GetLanguage(shop.name);
    }
}
