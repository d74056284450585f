/*
 * Runs the attire shop panel, which lists skin and tail shop entries and lets the player buy or
 * equip one. Open starts a coroutine that builds one ShopAttireItem per entry, reusing existing
 * children of SkinRoot or TailRoot and cloning the Item template when there are too few.
 * OnSelected stores the chosen entry in _current and works out whether it is owned and equipped.
 * RefreshButton then sets up the buy button from that state. OnSelected has to run before the
 * button is used, because both OnBuyButtonClick and RefreshButton read _current.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShopAttire : ComponentBase
{
    public ShopAttireItem Item;
    public Transform SkinRoot;
    public Transform TailRoot;
    public GameObject Coin;
    public Image Icon;
    public Text Name;
    public Text ButtonText;
    public Image ButtonImage;
    public Material GrayMat;
    public Button BuyButton;

    /// <summary>
    /// Set by OnSelected; _isOwn and _isEquiped describe this entry and are read by RefreshButton.
    /// </summary>
    private t_shop _current;
    List<ShopAttireItem> _itemList;
    private bool _isOwn;
    private bool _isEquiped;

    public void Open(List<t_shop> list)
    {
        // The list is rebuilt on every open because GenerateItems only appends to it.
        _itemList = new List<ShopAttireItem>();
        gameObject.SetActive(true);
        StartCoroutine(OnOpen(list));
    }

    private IEnumerator OnOpen(List<t_shop> list)
    {
        // Building is delayed to the end of the current frame.
        yield return new WaitForEndOfFrame();

        GenerateItems(list);

        // Skins are added first, so this is the first skin if there is one. At least one skin or
        // tail entry must have been generated, or index 0 does not exist.
        _itemList[0].Toggle.isOn = true;
    }

    public void OnSelected(t_shop shop)
    {
        SingletonTemplate<SoundManager>.Inst.PlaySound((int)SOUND_EFFECT.CLICK, false);

        _current = shop;
        Name.text = SingletonTemplate<ConfigManager>.Inst.GetLanguage(shop.name);
        var prop = SingletonTemplate<ShopManager>.Inst.GetProp(shop.id);
        // An entry counts as owned when ShopManager holds any prop for its id. It counts as
        // equipped when its id matches either the current skin or the current tail, whatever its
        // type.
        if (prop.Count > 0)
        {
            _isOwn = true;
            if (shop.id == SingletonTemplate<PlayerManager>.Inst.GetSkin() || shop.id == SingletonTemplate<PlayerManager>.Inst.GetTail())
            {
                _isEquiped = true;
            }
            else
            {
                _isEquiped = false;
            }
        }
        else
        {
            _isOwn = _isEquiped = false;
        }
        // The icon is loaded from Resources at Sprite/<show_pic>.
        Icon.sprite = Resources.Load<Sprite>($"Sprite/{shop.show_pic}");

        RefreshButton();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void OnBuyButtonClick()
    {
        SingletonTemplate<SoundManager>.Inst.PlaySound((int)SOUND_EFFECT.CLICK, false);

        // An owned but unequipped entry is equipped by type. Types other than Skin and Tail only
        // set the flag.
        if (_isOwn && !_isEquiped)
        {
            if (_current.type == (int)ShopType.Skin)
            {
                SingletonTemplate<PlayerManager>.Inst.SetSkin(_current.id);
            }
            else if (_current.type == (int)ShopType.Tail)
            {
                SingletonTemplate<PlayerManager>.Inst.SetTail(_current.id);
            }

            _isEquiped = true;
        }
        else
        {
            // Otherwise the entry is bought, and _isOwn is set only when the callback reports
            // success.
            SingletonTemplate<ShopManager>.Inst.BuyProp(_current.id, success =>
            {
                if (success)
                {
                    _isOwn = true;
                }
                else
                {
                    return;
                }
            });
        }

        // Every item is refreshed, not just the current one.
        int length = _itemList.Count;
        for (int i = 0; i < length; i++)
        {
            _itemList[i].Refresh();
        }

        RefreshButton();
    }

    private void RefreshButton()
    {
        // An equipped entry gets a disabled button with GrayMat. A null material returns the Image
        // to its default.
        BuyButton.interactable = !_isEquiped;
        ButtonImage.material = _isEquiped ? GrayMat : null;

        if (_isOwn)
        {
            Coin.SetActive(false);

            // For an owned entry the coin is hidden and the label uses language id 2612 if it is
            // equipped, 2610 if not.
            var languageId = _isEquiped ? 2612 : 2610;
            ButtonText.text = SingletonTemplate<ConfigManager>.Inst.GetLanguage(languageId);
        }
        else
        {
            // For an unowned entry, SellByUser shows the coin and the price, and CDKey hides the
            // coin and shows language id 2611. Any other buy type leaves the coin and label as
            // they were.
            if (_current.buy_type == (int)BuyType.SellByUser)
            {
                Coin.SetActive(true);
                ButtonText.text = _current.price.ToString();
            }
            else if (_current.buy_type == (int)BuyType.CDKey)
            {
                Coin.SetActive(false);
                ButtonText.text = SingletonTemplate<ConfigManager>.Inst.GetLanguage(2611);
            }
        }
    }

    private void GenerateItems(List<t_shop> list)
    {
        // Entries of any other type are dropped here.
        var skinList = list.Where(shop => shop.type == (int)ShopType.Skin);
        var tailList = list.Where(shop => shop.type == (int)ShopType.Tail);

        // i counts positions within each root separately. The i-th existing child is reused and a
        // clone is made only past the end. For example, 3 skins and 2 children reuse 2 and clone
        // 1. Extra children are left as they are.
        int i = 0;
        foreach (var shop in skinList)
        {
            ShopAttireItem item = null;
            if (i < SkinRoot.childCount)
            {
                item = SkinRoot.GetChild(i).GetComponent<ShopAttireItem>();
            }
            else
            {
                item = Instantiate(Item);
                item.transform.SetParent(SkinRoot, false);
            }

            item.Init(shop);
            // Every toggle starts off, so the only one on is the one OnOpen turns on.
            item.Toggle.isOn = false;
            _itemList.Add(item);

            i++;
        }

        i = 0;
        foreach (var shop in tailList)
        {
            ShopAttireItem item = null;
            if (i < TailRoot.childCount)
            {
                item = TailRoot.GetChild(i).GetComponent<ShopAttireItem>();
            }
            else
            {
                item = Instantiate(Item);
                item.transform.SetParent(TailRoot, false);
            }

            item.Init(shop);
            item.Toggle.isOn = false;
            _itemList.Add(item);

            i++;
        }
    }

    /// <summary>
    /// Returns the first inactive child of root, or a new clone parented to root if every child is
    /// active. The result is activated in both cases.
    /// </summary>
    private ShopAttireItem GetItem(Transform root)
    {
        ShopAttireItem item = null;
        for (int i = 0; i < root.childCount; i++)
        {
            var child = root.GetChild(i).gameObject;
            if (!child.activeSelf)
            {
                item = child.GetComponent<ShopAttireItem>();
                break;
            }
        }

        if (item == null)
        {
            item = Instantiate(Item);
            item.transform.SetParent(root, false);
        }
        item.gameObject.SetActive(true);

        return item;
    }
}
