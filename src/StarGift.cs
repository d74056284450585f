/*
 * Manages a gift cooldown earned by collecting stars. Init subscribes to star pickups. Outside the
 * cooldown, the tenth star flies a particle to the gift button, and then OnComplete starts a
 * cooldown of MAX_COOLDOWN seconds, read from global 103. IsCanGetGift is true only while that
 * cooldown is running, and GetGift buys prop 606 only then.
 */
using UniRx;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Config;
using UnityEngine.UI;

public class StarGift : SingletonTemplate<StarGift> {

    private int _currentScore = 0;
    private long _countdown = 0;

    private const float DURATION = 1.5f;
    public int MAX_COOLDOWN;
    private LevelGiftButton _btnGift;

    private GameObject _particle;

    public void Init()
    {
        _particle = GameObject.Instantiate(Resources.Load<GameObject>("Effect/eff_star_get_tail"));
        SingletonTemplate<UIManager>.Inst.Add(_particle.transform, UILayer.Popup);
        _particle.SetActive(false);
        MAX_COOLDOWN = SingletonTemplate<DataManager>.Inst.GetGlobal(103).parameterInt;
        SingletonTemplate<EventAggregator>.Inst.GetEvent<OnEatStar>().Subscribe((OnEatStar evt) =>
        {

            if (this.IsCanGetGift() == false)
            {
                ++_currentScore;
                // Stars eaten during the 1.5 s flight push the count past 10, so they cannot
                // trigger again until OnComplete sets it back to 0. _btnGift must already be set
                // through SetGiftButton, because its position is read here.
                if (_currentScore == 10)
                {
                    _particle.SetActive(true);

                    Vector3 position = Camera.main.WorldToScreenPoint(evt.Position);
                    position = SingletonTemplate<UIManager>.Inst.UICamera.ScreenToWorldPoint(position);
                    position.z = _btnGift.transform.position.z;
                    _particle.transform.position = position;

                    Hashtable parameter = new Hashtable();
                    parameter.Add("position", _btnGift.transform.position);
                    parameter.Add("time", DURATION);
                    parameter.Add("easetype", iTween.EaseType.easeInBack);
                    iTween.MoveTo(_particle, parameter);

                    SingletonBehaviour<GameManager>.Inst.StartCoroutine(OnComplete());
                }
            }
            return;
        });
    }

    IEnumerator OnComplete()
    {
        yield return new WaitForSeconds(DURATION);
        _particle.SetActive(false);
        TimeSpan ts = new TimeSpan(DateTime.Now.Ticks);
        // Here and in IsCanGetGift, the clock is the current local time's ticks in whole seconds.
        // If the time now is N seconds, the cooldown ends at N + MAX_COOLDOWN.
        _countdown = (long)ts.TotalSeconds + MAX_COOLDOWN;
        _currentScore = 0;
    }

    public bool IsCanGetGift()
    {
        TimeSpan ts = new TimeSpan(DateTime.Now.Ticks);
        return _countdown - (long)ts.TotalSeconds > 0;
    }

    public long Countdown()
    {
        return _countdown;
    }

    public void Reset()
    {
        // Clearing the deadline ends any cooldown at once.
        _countdown = 0;
    }

    public void GetGift()
    {
        if (this.IsCanGetGift() == false)
            return;
        SingletonTemplate<ShopManager>.Inst.BuyProp(606, (bool success) =>
            {
                SingletonTemplate<WindowManager>.Inst.OpenWindow("WindowItemGet", UILayer.Popup, 606);
            }
        );
    }

    public void SetGiftButton(LevelGiftButton giftButton)
    {
        _btnGift = giftButton;
    }
}
