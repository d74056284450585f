/*
 * Drives the in-level HUD: the timer, star icons, jump button, item buttons and tutorial
 * highlights. Init wires the jump image to OnJump and subscribes to star events. Eating the
 * success star ends the level and opens the victory window with the star count and elapsed
 * seconds. A level starts with BeginAnimation, then ReadyAnimation, which may show a hint popup
 * first. Its ready step grants the level's items and, 2.15 seconds later, OnReady calls Reset.
 * Reset zeroes the counters and sets LevelManager.IsBegin, the flag that gates the timer in
 * OnUpdate.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class WindowLevel : WindowBase, IUpdate
{
    public Joystick Joystick;
    public Text TextTime;
    public Text TextTitle;
    public Image JumpImg;
    public GameObject[] Stars;
    public LevelGiftButton GiftButton;
    public LevelHintButton HintButton;
    public LevelInvincibleButton InvincibleButton;
    public GameObject Title;
    public GameObject Ready;
    public GameObject UI;
    public GameObject JoystickLight;
    public GameObject JumpLight;
    public Transform GoldTsfm;
    public GoldEffect Effect;

    /// <summary>
    /// Both values are zeroed by Reset and passed to the victory window.
    /// </summary>
    private int _starCount;
    private float _seconds;

    public override void Init()
    {
        base.Init();

        HintButton.Init();
        InvincibleButton.Init();

        JumpImg.OnPointerDownAsObservable().Subscribe(OnJump).DisposeWith(this);

        Subscribe<OnEatStar>(_ =>
        {
            _starCount++;
            RefreshStar();

            // The sound id rises with the count, so the third star plays 23.
            SingletonTemplate<SoundManager>.Inst.PlaySound(20 + _starCount, false);
        });

        Subscribe<OnEatSuccessStar>(_ =>
        {
            SingletonTemplate<LevelManager>.Inst.IsBegin = false;
            // The player's velocity is cleared and its state switched before Player.Main is
            // destroyed.
            Player.Main.Attractor.Rgbd2D.velocity = Vector2.zero;
            Player.Main.FSM.Switch("emo_complete");

            Object.Destroy(Player.Main);
            SingletonTemplate<WindowManager>.Inst.HideAll();
            SingletonTemplate<WindowManager>.Inst.OpenWindow("WindowVictory", UILayer.Popup, _starCount, _seconds);
        });
    }

    public override void OnOpen(params object[] args)
    {
        base.OnOpen(args);

        var level = SingletonTemplate<DataManager>.Inst.GetLevel(SingletonTemplate<LevelManager>.Inst.GetLevelId());
        // The title is the text for language id 3024 followed by the level name.
        TextTitle.text = SingletonTemplate<ConfigManager>.Inst.GetLanguage(3024) + level.name;
    }

    public void BeginAnimation()
    {
        UI.SetActive(false);
        Title.SetActive(true);
    }

    public void ReadyAnimation()
    {
        var level = SingletonTemplate<DataManager>.Inst.GetLevel(SingletonTemplate<LevelManager>.Inst.GetLevelId());
        // This action runs at once, or is handed to the hint popup through Init when the level has
        // a ready hint.
        System.Action ready = () =>
        {
            Title.SetActive(false);
            Ready.SetActive(true);
            // Invoke uses scaled time, so the 2.15 second delay stalls while timeScale is 0.
            Invoke(nameof(OnReady), 2.15f);
            var p = SingletonTemplate<ChapterManager>.Inst.GetLevelData(level.id);
            // Items are granted only while the level data's IsReceive is false. It is then set and
            // saved through ChangeLevel, so replays grant nothing. Every item is added through
            // AddProp, and Hint or Invincible items also light their buttons.
            if (level.item != null && !p.IsReceive)
            {
                for (int i = 0; i < level.item.Count; i++)
                {
                    var shop = SingletonTemplate<DataManager>.Inst.GetShop(level.item[i]);
                    if (shop.type == (int)ShopType.Hint)
                    {
                        HintButton.ActiveHint();
                    }
                    else if (shop.type == (int)ShopType.Invincible)
                    {
                        InvincibleButton.ActiveHint();
                    }

                    SingletonTemplate<ShopManager>.Inst.AddProp(level.item[i]);
                }

                p.IsReceive = true;
                SingletonTemplate<ChapterManager>.Inst.ChangeLevel(p);
            }
        };
        if (!string.IsNullOrEmpty(level.ready_hint))
        {
            // The hint prefab is loaded from UI/Hints/<ready_hint> and placed on the popup layer.
            var hint = Object.Instantiate(Resources.Load<ReadyHint>($"UI/Hints/{level.ready_hint}"));
            SingletonTemplate<UIManager>.Inst.Add(hint.transform, UILayer.Popup);
            hint.Init(ready);
        }
        else
        {
            ready();
        }
    }

    private void OnReady()
    {
        UI.SetActive(true);
        Ready.SetActive(false);
        Reset();
    }

    public void OnButtonAchievementClick()
    {
        SingletonTemplate<AutoAds>.Inst.AddScore(5);
        SingletonTemplate<WindowManager>.Inst.OpenWindow("WindowAchievement", UILayer.Popup);
    }

    public void OnButtonPauseClick()
    {
        SingletonTemplate<AutoAds>.Inst.AddScore(5);
        SingletonTemplate<WindowManager>.Inst.OpenWindow("WindowPause", UILayer.Popup);
    }

    public void OnButtonReplayClick()
    {
        SingletonTemplate<AutoAds>.Inst.AddScore(3);
        // The level is reset first, then the restart is reported for the same level id.
        SingletonTemplate<LevelManager>.Inst.ResetLevel();

        SingletonTemplate<AnalyticsManager>.Inst.Restart(SingletonTemplate<LevelManager>.Inst.GetLevelId());
    }

    public void OnButtonShopClick()
    {
        SingletonTemplate<WindowManager>.Inst.OpenWindow("WindowShop", UILayer.Popup);
    }

    public void OnButtonGiftClick()
    {
        // Buys shop id 606. On success the StarGift is reset and the gold effect flies from the
        // gift button to GoldTsfm.
        SingletonTemplate<ShopManager>.Inst.BuyProp(606, success =>
        {
            if (success)
            {
                SingletonTemplate<StarGift>.Inst.Reset();
                Effect.Begin(GiftButton.transform.position, GoldTsfm.position);
            }
        });
    }

    public void OnUpdate()
    {
        // IsBegin is set true by Reset and false by the success star, so the time only accumulates
        // during play. Time.deltaTime is 0 while timeScale is 0.
        if (!SingletonTemplate<LevelManager>.Inst.IsBegin)
        {
            return;
        }

        _seconds += Time.deltaTime;
        TextTime.text = GameUtil.GetTimeText(_seconds);
    }

    /// <summary>
    /// Publishing OnGameBegin comes last, after IsBegin is set and the HUD is cleared.
    /// </summary>
    public void Reset()
    {
        _starCount = 0;
        _seconds = 0;
        TextTime.text = GameUtil.GetTimeText(_seconds);
        RefreshStar();
        GiftButton.Reset();
        HintButton.Reset();
        InvincibleButton.Reset();
        gameObject.SetActive(true);
        SingletonTemplate<LevelManager>.Inst.IsBegin = true;
        SingletonTemplate<EventAggregator>.Inst.Publish(new OnGameBegin());
    }

    public void OnJump(PointerEventData evt)
    {
        // The jump is ignored unless there is a player with an attractor standing on a surface;
        // the surface carries out the jump.
        if (Player.Main == null || Player.Main.Attractor == null || Player.Main.Attractor.Surface == null)
        {
            return;
        }

        var attractor = Player.Main.Attractor;
        attractor.Surface.OnJump(attractor);

        SingletonTemplate<SoundManager>.Inst.PlaySound(28, false);

        // AddListeners also handles this event and turns off the jump highlight.
        SingletonTemplate<EventAggregator>.Inst.Publish(new OnPlayerJump());
    }

    protected override void AddListeners()
    {
        base.AddListeners();

        // Entering a guide trigger shows each highlight its flags ask for, and leaving hides both.
        // The player's first jump or move hides the matching one.
        Subscribe<OnGuideTrigger>(evt =>
        {
            if (evt.EnterOrExit)
            {
                JumpLight.SetActive(evt.IsJumpLight);
                JoystickLight.SetActive(evt.IsJoystickLight);
            }
            else
            {
                JumpLight.SetActive(false);
                JoystickLight.SetActive(false);
            }
        });

        Subscribe<OnPlayerJump>(evt =>
        {
            JumpLight.SetActive(false);
        });

        Subscribe<OnPlayerMove>(evt =>
        {
            JoystickLight.SetActive(false);
        });
    }

    private void RefreshStar()
    {
        // The first _starCount icons are shown. A count at or above Stars.Length shows all of
        // them.
        for (int i = 0; i < Stars.Length; i++)
        {
            if (i < _starCount)
            {
                Stars[i].SetActive(true);
            }
            else
            {
                Stars[i].SetActive(false);
            }
        }
    }
}
