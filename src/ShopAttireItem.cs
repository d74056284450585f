/*
 * Toggle cell for one skin or trail item. Init stores the t_shop row, loads its icon from Sprite/
 * and calls Refresh. Turning the toggle on passes that row to the parent ShopAttire.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 皮肤/拖尾格子: 选中时通知 ShopAttire, 显示未拥有和已装备标记
/// </summary>
public class ShopAttireItem : ComponentBase
{
    public ShopAttire Parent;
    public Toggle Toggle;
    public Image Icon;
    public GameObject Lock;
    public GameObject Equiped;

    private t_shop _shop;

    protected override void Awake()
    {
        base.Awake();

        Toggle.onValueChanged.AddListener(isOn =>
        {
            if (isOn)
            {
                Parent.OnSelected(_shop);
            }
        });
    }

    public void Init(t_shop shop)
    {
        _shop = shop;
        Icon.sprite = Resources.Load<Sprite>("Sprite/" + shop.icon);
        Refresh();
    }

    public void Refresh()
    {
        // Init must have run first, because _shop is null until then. Lock shows when the owned
        // Count is not above zero, and Equiped shows when the id matches either the current skin
        // or the current tail.
        Lock.SetActive(SingletonTemplate<ShopManager>.Inst.GetProp(_shop.id).Count <= 0);
        Equiped.SetActive(_shop.id == SingletonTemplate<PlayerManager>.Inst.GetSkin() || _shop.id == SingletonTemplate<PlayerManager>.Inst.GetTail());
    }
}
