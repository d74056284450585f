/*
 * Invincibility prop button. A click while inactive spends one from the stock and makes the main
 * player invincible. An intro effect shows first and switches to the lasting effect after one
 * second. With an empty stock the click opens the shop instead. Reset, also run on each
 * invincibility prop-change event, redraws the stock and clears the active state.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

public class LevelInvincibleButton : ComponentBase, IPointerClickHandler
{
    const int INVINCIBLE_TYPE = (int)ShopType.Invincible;   

    public Text Count;
    public GameObject Effect;
    public GameObject Hint;

    public Image Img;

    /// <summary>
    /// Stays true from a successful click until the next Reset; while it is true, further clicks do
    /// nothing.
    /// </summary>
    private bool _isActive;

    public void Init()
    {
        EventAggregator.Inst.GetEvent<OnPropChanged>().Subscribe(evt =>
        {
            if (evt.Type == ShopType.Invincible)
            {
                Reset();
            }
        }).DisposeWith(this);
    }

    public void ActiveHint()
    {
        Hint.SetActive(true);
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!_isActive)
        {
            int count = ShopManager.Inst.GetCountByType(INVINCIBLE_TYPE);
            // A stock of -1 stands for unlimited and passes like a positive count; 0 falls through
            // to the shop.
            if (count > 0 || count == -1)
            {
                _isActive = true;
                Count.transform.parent.gameObject.SetActive(false);
                bool isUse = ShopManager.Inst.UseByType(INVINCIBLE_TYPE, 1);

                if (isUse)
                {
                    if (Player.Main != null)
                    {
                        Player.Main.IsInvincible = true;
                        Player.Main.InvincibleInEffect.SetActive(true);
                        // Invoke finds OnOpenInvincible by its name after 1 second, so renaming
                        // that method stops the delayed effect swap.
                        Invoke("OnOpenInvincible", 1);
                    }
                    Effect.SetActive(true);
                    //成就

                    AchievementManager.Inst.AddValue(AchievementType.UseInvincible, 1);
                }
            }
            else
            {
                WindowManager.Inst.OpenWindow("WindowShop", UILayer.Popup, ShopToggleType.Shield);
            }
        }
    }

    /// <summary>
    /// Called on a prop change and per level: shows the stock and clears the active
    /// state and effect.
    /// </summary>
    public void Reset()
    {
        int count = ShopManager.Inst.GetCountByType(INVINCIBLE_TYPE);
        if (count == -1)
        {
            Count.text = "∞";
        }
        else
        {
            Count.text = "X" + count;
        }
        Count.transform.parent.gameObject.SetActive(true);
        _isActive = false;
        Effect.SetActive(false);
    }

    void OnOpenInvincible()
    {
        // The player can be gone by the end of the one-second delay, so it is checked again.
        if (Player.Main == null) return;
        Player.Main.InvincibleInEffect.SetActive(false);
        Player.Main.InvincibleEffect.SetActive(true);
    }

    void OnDisable()
    {
        Hint.SetActive(false);
    }
}
