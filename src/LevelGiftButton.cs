/*
 * Shows a countdown to the star gift while StarGift reports that a gift can be taken, and hides
 * itself otherwise; Reset registers this button with StarGift.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LevelGiftButton : ComponentBase, IUpdate
{
    public Text Countdown;
    public GameObject Effect;
    public WindowLevel Parent;

    public void Reset()
    {
        StarGift.Inst.SetGiftButton(this);

        gameObject.SetActive(StarGift.Inst.IsCanGetGift());
    }

    public void ActiveEffect()
    {
        Effect.SetActive(true);
    }

    public void OnUpdate()
    {
        if (StarGift.Inst.IsCanGetGift())
        {
            // Local time in whole seconds since tick zero. Subtracting it from Countdown() gives
            // the seconds left, e.g. a Countdown 90 above now shows 90.
            TimeSpan current = new TimeSpan(DateTime.Now.Ticks);
            long remaining = StarGift.Inst.Countdown() - (long)current.TotalSeconds;
            Countdown.text = GameUtil.GetCooldownText(remaining);

            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
