/*
 * Shop window with five tab toggles. The attire tab drives the Attire panel, and the fire, shield,
 * unlock and coin tabs each refill the shared Items panel for their type. OnOpen picks the
 * starting tab, and GoldToText plays the coin-fly effect toward the coin counter.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowShop : WindowBase
{
	public ShopAttire Attire;
	public ShopItems Items;
	public Toggle ToggleAttire;
	public Toggle ToggleFire;
	public Toggle ToggleShield;
	public Toggle ToggleUnlock;
	public Toggle ToggleCoin;
	public GoldEffect Effect;
	public Transform Coin;

	public override void Init()
	{
		base.Init();
		_playOpenSound = 8;

		ToggleAttire.onValueChanged.AddListener(OnToggleAttire);
		ToggleFire.onValueChanged.AddListener(OnToggleFire);
		ToggleShield.onValueChanged.AddListener(OnToggleShield);
		ToggleUnlock.onValueChanged.AddListener(OnToggleUnlock);
		ToggleCoin.onValueChanged.AddListener(OnToggleCoin);
	}

	public override void OnOpen(params object[] args)
	{
		base.OnOpen(args);

		ShopToggleType type = ShopToggleType.Unlock;
		// Only a single ShopToggleType argument selects the tab; no arguments or any other layout
		// opens the unlock tab.
		if(args.Length == 1 && args[0] is ShopToggleType)
		{
			type = (ShopToggleType)args[0];
		}

		if(type == ShopToggleType.Attire)
		{
			// When setting isOn changes its value, the listeners added in Init run and fill the
			// panels.
			ToggleAttire.isOn = true;
		}
		else if(type == ShopToggleType.Coin)
		{
			ToggleCoin.isOn = true;
		}
		else if(type == ShopToggleType.Fire)
		{
			ToggleFire.isOn = true;
		}
		else if(type == ShopToggleType.Shield)
		{
			ToggleShield.isOn = true;
		}
		else if(type == ShopToggleType.Unlock)
		{
			ToggleUnlock.isOn = true;
		}
	}

	public void GoldToText(Vector3 from)
	{
		Effect.Begin(from, Coin.position);
	}

	public void OnToggleAttire(bool isOn)
	{
		if(isOn)
		{
			Attire.Open(SingletonTemplate<ConfigManager>.Inst.GetShopByType((int)ShopToggleType.Attire));
			// Items is hidden here because the other tabs only show Items, and only this tab's off
			// branch hides Attire.
			Items.Hide();
		}
		else
		{
			Attire.Hide();
		}
	}

	public void OnToggleFire(bool isOn)
	{
		if(isOn)
		{
			Items.Show(ShopToggleType.Fire);
		}
	}

	public void OnToggleShield(bool isOn)
	{
		if(isOn)
		{
			Items.Show(ShopToggleType.Shield);
		}
	}

	public void OnToggleUnlock(bool isOn)
	{
		if(isOn)
		{
			Items.Show(ShopToggleType.Unlock);
		}
	}

	public void OnToggleCoin(bool isOn)
	{
		if(isOn)
		{
			Items.Show(ShopToggleType.Coin);
		}
	}
}
