/*
 * Hint prop button. On a level that already allows hints, a click toggles hint playback at no
 * cost. Otherwise a click spends one hint from the shop stock, marks the level as hintable through
 * ChapterManager and toggles playback. Reset keeps the toggle state while the level id stays the
 * same, and prop-change events for hints redraw the stock label.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;

public class LevelHintButton : ComponentBase, IPointerClickHandler
{
    const int HINT_TYPE = (int)ShopType.Hint;

    public Text Count;
    public GameObject Effect;
    public GameObject Hint;

    private bool _isBuy;
    private bool _isActive;
    /// <summary>
    /// -1 starts as no remembered level, so the first Reset takes the new-level branch for any
    /// level id other than -1.
    /// </summary>
    private int _curLevelId = -1;

    public void Init()
    {
        EventAggregator.Inst.GetEvent<OnPropChanged>().Subscribe(evt =>
        {
            if (evt.Type == ShopType.Hint)
            {
                Refresh();
            }
        }).DisposeWith(this);
    }

    public void ActiveHint()
    {
        Hint.SetActive(true);
    }

    public void Reset()
    {
        int levelId = LevelManager.Inst.GetLevelId();
        Level level = ChapterManager.Inst.GetLevelData(levelId);
        // On the same level, the player's current toggle is kept and only reapplied. A new level
        // starts active only if hints are already allowed there.
        if (_curLevelId == levelId)
        {
            SetActive();
        }
        else
        {
            _isBuy = level.IsCanHint;

            if (_isBuy)
            {
                _isActive = true;
            }
            else
            {
                _isActive = false;
                HintPlayer.Inst.Stop();
            }

            _curLevelId = levelId;
            Refresh();
        }
    }

    void Refresh()
    {
        Level level = ChapterManager.Inst.GetLevelData(LevelManager.Inst.GetLevelId());

        _isBuy = level.IsCanHint;
        // The stock label is shown only while hints are not yet allowed for this level.
        Count.transform.parent.gameObject.SetActive(!_isBuy);

        if (!_isBuy)
        {
            int count = ShopManager.Inst.GetCountByType(HINT_TYPE);
            // A stock of -1 is shown as unlimited.
            if (count == -1)
            {
                Count.text = "∞";
            }
            else
            {
                Count.text = "X" + count;
            }
        }
        SetActive();
    }

    void SetActive()
    {
        Effect.SetActive(_isActive);
        if (_isActive)
        {
            HintPlayer.Inst.Play(LevelManager.Inst.GetLevelId());
        }
        else
        {
            HintPlayer.Inst.Stop();
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        int count = ShopManager.Inst.GetCountByType(HINT_TYPE);
        // There are three cases. Not allowed with an empty stock opens the shop on its hint tab.
        // Not allowed with stock spends one and marks the level. Allowed just toggles. The count
        // is read before anything is spent.
        if (!_isBuy && count == 0)
        {
            WindowManager.Inst.OpenWindow("WindowShop", UILayer.Popup, ShopToggleType.Fire);
        }
        else if (!_isBuy)
        {
            bool isUse = ShopManager.Inst.UseByType(HINT_TYPE, 1);
            if (isUse)
            {
                ChapterManager.Inst.ChangeLevel(LevelManager.Inst.GetLevelId(), true);

                // Refresh reads the level again, so _isBuy now follows ChangeLevel before the
                // toggle starts or stops playback.
                Refresh();

                _isActive = !_isActive;
                SetActive();

                //成就
                AchievementManager.Inst.AddValue(AchievementType.UseHint, 1);
            }
            Hint.SetActive(false);
        }
        else if (_isBuy)
        {
            _isActive = !_isActive;
            SetActive();
        }
    }

    void OnShopCallback()
    {
        Refresh();
    }

    /// <summary>
    /// Hides the hint marker and stops playback whenever the button is disabled, so playback ends
    /// with the button.
    /// </summary>
    void OnDisable()
    {
        Hint.SetActive(false);
        HintPlayer.Inst.Stop();
    }
}
