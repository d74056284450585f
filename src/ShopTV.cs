/*
 * Drives a shop TV that pays coins through BuyProp and then stays locked until a stored expiry
 * time. OnEnable loads that expiry from ShopManager, where 0 means ready. OnUpdate counts down and
 * clears the expiry when it is reached, and a click while ready buys and sets the next expiry.
 * RefreshTV swaps the mask, the coin and the animation to match _isCanPlay.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ShopTV : ComponentBase, IUpdate, IPointerClickHandler
{
	public Text TextTime;
	public GameObject TVMask;
	public GameObject Coin;
	public Animator Anim;

	public WindowShop Parent;

	private long _time;
	private long _curTime;
	private bool _isCanPlay;

	private const int SHOP_ID = 608;

	public void OnUpdate()
	{
		if(_isCanPlay)
		{
			return;
		}

		// Times are whole seconds since DateTime's zero tick, which is the same scale as the
		// expiry stored through SetTVTime.
		TimeSpan current = new TimeSpan(DateTime.Now.Ticks);
		long time = _time - (long)current.TotalSeconds;
		TextTime.text = GameUtil.GetCooldownText(time);

		if(time <= 0)
		{
			_isCanPlay = true;
			SingletonTemplate<ShopManager>.Inst.SetTVTime(0);
			RefreshTV();
		}
	}

	private void OnEnable()
	{
		_curTime = 0;
		_time = SingletonTemplate<ShopManager>.Inst.GetTVTime();
		_isCanPlay = _time == 0;
		RefreshTV();
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if(_isCanPlay)
		{
			SingletonTemplate<ShopManager>.Inst.BuyProp(SHOP_ID, (bool success) =>
			{
				if(success)
				{
					TimeSpan current = new TimeSpan(DateTime.Now.Ticks);
					// The next expiry is now plus global 102's parameterInt, counted in seconds.
					SingletonTemplate<ShopManager>.Inst.SetTVTime((long)current.TotalSeconds + SingletonTemplate<DataManager>.Inst.GetGlobal(102).parameterInt);
					_time = SingletonTemplate<ShopManager>.Inst.GetTVTime();
					_isCanPlay = false;
					RefreshTV();
					SingletonTemplate<NotificationManager>.Inst.RefreshNotification();

					Parent.GoldToText(TVMask.transform.position);
				}
				SingletonTemplate<AnalyticsManager>.Inst.AdsMode("shop_tv", success);
			});
		}
	}

	private void RefreshTV()
	{
		TVMask.SetActive(!_isCanPlay);
		Coin.SetActive(_isCanPlay);
		Anim.Play(_isCanPlay ? "Tv_play" : "TV_idle");
	}
}
