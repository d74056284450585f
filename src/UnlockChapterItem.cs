/*
 * Shows one shop offer for unlocking a chapter and buys it through ShopManager, reporting success
 * to Parent. Init loads the shop row and, only for rows with a countdown, its ShopInfo. OnUpdate
 * then shows the remaining time and hides the item once it runs out. The price text is rebuilt on
 * Init and on every coin change.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UnlockChapterItem : ComponentBase, IUpdate, IPointerClickHandler
{
	public WindowUnlockChapter Parent;
	public Image Icon;
	public Text Name;
	public Text Price;
	public Text Desc;
	public Text Countdown;
	public Text Sale;
	public Text UnlockText;
	public Button UnlockButton;

	private t_shop _shop;
	private ShopInfo _info;

	protected override void Awake()
	{
		base.Awake();

		// RefreshPrice reads _shop, so this handler relies on Init having run before any coin
		// change.
		Subscribe<OnCoinChanged>((OnCoinChanged evt) =>
		{
			RefreshPrice();
		});
	}

	public void Init(int id)
	{
		// An id of -1 hides the item and leaves _shop unset.
		if(id == -1)
		{
			gameObject.SetActive(false);
			return;
		}

		_shop = SingletonTemplate<DataManager>.Inst.GetShop(id);
		Name.text = SingletonTemplate<ConfigManager>.Inst.GetLanguage(_shop.name);
		_info = (_shop.countdown == 0) ? null : SingletonTemplate<ShopManager>.Inst.GetInfo(id);

		if(Icon != null)
		{
			Icon.sprite = Resources.Load<Sprite>("Sprite/" + _shop.icon);
		}
		if(Desc)
		{
			Desc.text = SingletonTemplate<ConfigManager>.Inst.GetLanguage(_shop.text);
		}
		if(Sale && _shop.hot_text != 0)
		{
			Sale.text = SingletonTemplate<ConfigManager>.Inst.GetLanguage(_shop.hot_text);
		}
		if(Countdown)
		{
			Countdown.gameObject.SetActive(!(_info == null));
		}

		RefreshPrice();
	}

	public void OnUpdate()
	{
		if (Countdown && _info != null)
		{
			TimeSpan timeSpan = new TimeSpan(DateTime.Now.Ticks);
			long time = _info.Countdown - (long)timeSpan.TotalSeconds;
			if (time > 0)
			{
				Countdown.text = GameUtil.GetCooldownText(time);
			}
			else
            {
				gameObject.SetActive(false);
            }
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// An item with an unlock button buys only through OnButtonClick, so a click on the item
		// itself buys only when no button is assigned.
		if(UnlockButton)
		{
			return;
		}

		SingletonTemplate<ShopManager>.Inst.BuyProp(_shop.id, (bool success) =>
		{
			if(success)
			{
				Parent.OnSuccess(_shop.id);
			}
		});
	}

	public void OnButtonClick()
	{
		// Buy type 1 needs enough coins first; if the player has too few, the top-up window opens
		// and nothing is bought.
		if(_shop.buy_type == 1 && SingletonTemplate<ShopManager>.Inst.GetCoin() < _shop.price)
		{
			//金币不足
			SingletonTemplate<WindowManager>.Inst.OpenWindow("WindowGetMore", UILayer.Popup);
			return;
		}

		//付款
		SingletonTemplate<ShopManager>.Inst.BuyProp(_shop.id, (bool success) =>
		{
			if(success)
			{
				Parent.OnSuccess(_shop.id);
			}
		});
	}

	private void RefreshPrice()
	{
		if(_shop.buy_type == (int)BuyType.SellByUser)
		{
			int ownPrice = SingletonTemplate<ShopManager>.Inst.GetCoin();
			// For example, price 500 with 300 coins shows "500/300" in red.
			Color color = _shop.price > ownPrice ? Color.red : Color.white;

			Price.color = color;
			UnlockText.color = color;
			Price.text = _shop.price + "/" + ownPrice;
		}
		else if(_shop.buy_type == (int)BuyType.Bought)
		{
			Price.text = SingletonTemplate<IAPManager>.Inst.GetPrice(_shop.id);
		}
	}
}
