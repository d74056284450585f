/*
 * Chapter picker. Init collects the chapter ids, and _index into that list selects the planet,
 * backdrop, name, stars and buttons that Refresh shows. Arrow clicks move _index at once but
 * redraw only when ChapterAnimation fires its callback. The trigger enters an unlocked chapter
 * through the screen transition. For a locked chapter it opens the unlock window, whose callback
 * starts ChapterLockAnimation, and that animation calls back into SetBack, RefreshStar and
 * RefreshButton.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;

public class WindowChapterChoose : WindowBase
{
    public Text ChapterName;
    public Text StarCount;
    public Image Star;
    public Image Trigger;
    public Transform PlanetParent;
    public Transform PlayerRoot;
    public Animator BtnGo;
    public GameObject BtnLock;
    public ChapterAnimation SwitchAnim;
    public ChapterLockAnimation LockAnim;
    public Material GrayMat;

    public GameObject BtnLeft;
    public Image BtnRight;

    /// <summary>
    /// Every _index lookup indexes this list, so it must hold at least one id; order follows the
    /// dictionary's enumeration.
    /// </summary>
    private List<int> _chapterIds = new List<int>();

    private int _index;
    private GameObject _lastPlanet;
    private GameObject _lastBack;
    private GameObject _lastTail;
    private GameObject _lastSkin;

    public override void Init()
    {
        base.Init();

        // Appends without clearing, so Init must run once per window instance or ids would repeat.
        foreach (KeyValuePair<int, t_chapter> keyValuePair in DataManager.Inst.chapterContainer.Dict)
        {
            _chapterIds.Add(keyValuePair.Key);
        }
    }

    public override void OnOpen(params object[] args)
    {
        base.OnOpen(args);
        // Restores the index saved by the last trigger click that entered a chapter.
        _index = ChapterManager.Inst.GetLastChapterIndex();
        Refresh();
        ScreenManager.Inst.SwitchAnimation(false);

        // Models from an earlier open are destroyed before fresh ones load, so reopening does not
        // stack copies under PlayerRoot.
        if (_lastTail)
        {
            Destroy(_lastTail.gameObject);
        }
        _lastTail = PlayerManager.Inst.LoadCurrentTail();
        _lastTail?.transform.SetParent(PlayerRoot, false);

        if (_lastSkin)
        {
            Destroy(_lastSkin.gameObject);
        }
        _lastSkin = PlayerManager.Inst.LoadCurrentSkin();
        _lastSkin?.transform.SetParent(PlayerRoot, false);
    }

    public void OnButtonLeftClick()
    {
        // IsPlaying blocks a second switch until the first ends, so _index cannot move twice
        // before one redraw. At index 0 the left click does nothing.
        if (_index > 0 && !SwitchAnim.IsPlaying)
        {
            _index--;
            // The callback runs Refresh when OnInFinish fires, halfway through the switch.
            SwitchAnim.Play(true, OnAnimationInFinished);
            SoundManager.Inst.PlaySound(Sound.camera);
        }
    }

    public void OnButtonRightClick()
    {
        if (_index < _chapterIds.Count - 1 && !SwitchAnim.IsPlaying)
        {
            _index++;
            SwitchAnim.Play(false, OnAnimationInFinished);
            SoundManager.Inst.PlaySound(Sound.camera);
        }
    }

    public void OnButtonShopClick()
    {
        WindowManager.Inst.OpenWindow("WindowShop", UILayer.Popup);
    }

    public void OnButtonCloseClick()
    {
        OnClose();
        WindowManager.Inst.OpenWindow("WindowMain", UILayer.Popup);
    }

    void OnAnimationInFinished()
    {
        Refresh();
    }

    protected override void AddListeners()
    {
        base.AddListeners();
        Trigger.OnPointerClickAsObservable().Subscribe(evt =>
        {
            // Reads the chapter at _index when the click happens, so it follows any arrow moves.
            t_chapter config = DataManager.Inst.GetChapter(_chapterIds[_index]);
            if (ChapterManager.Inst.IsChapterUnlock(config.id))
            {
                // The index is saved before the transition so the next OnOpen returns here.
                // CurrentChapterId is set only inside the transition callback, just before the
                // level window opens.
                ChapterManager.Inst.ChangeLastChapterIndex(_index);
                ScreenManager.Inst.SwitchAnimation(true, () =>
                {
                    ChapterManager.Inst.CurrentChapterId = config.id;

                    WindowManager.Inst.OpenWindow("WindowLevelChoose", UILayer.Popup);
                    OnClose();
                });
                SoundManager.Inst.PlaySound(Sound.sfx_UI_Button_Reset);
            }
            else
            {
                // The unlock window receives the chapter id and an Action; invoking that Action
                // plays the lock-break animation on this window.
                WindowManager.Inst.OpenWindow("WindowUnlockChapter", UILayer.Popup, config.id, new System.Action(() =>
                {
                    LockAnim.Play();
				}));
            }
        }).DisposeWith(this);
    }

    void Refresh()
    {
        t_chapter config = DataManager.Inst.GetChapter(_chapterIds[_index]);
        ChapterName.text = ConfigManager.Inst.GetLanguage(config.name);

        // Planet and backdrop children are found by name from the chapter id, e.g. id 3 looks for
        // "Chapter_3" under PlanetParent and "act3" under this window; a missing child throws.
        Transform planet = PlanetParent.Find("Chapter_" + config.id);
        // Only the previously shown planet is hidden before the new one shows, which keeps one
        // planet active, and the backdrop below works the same way.
        if (_lastPlanet)
        {
            _lastPlanet.SetActive(false);
        }
        planet.gameObject.SetActive(true);
        _lastPlanet = planet.gameObject;


        Transform back = transform.Find("act" + config.id);
        if (_lastBack)
        {
            _lastBack.SetActive(false);
        }
        back.gameObject.SetActive(true);
        _lastBack = back.gameObject;

        // A locked chapter grays its backdrop, hides the star count and shows the lock instead of
        // the go button.
        if (ChapterManager.Inst.IsChapterUnlock(config.id))
        {
            SetBack(false);
            RefreshStar();

            BtnLock.SetActive(false);
            BtnGo.gameObject.SetActive(true);
        }
        else
        {
            SetBack(true);
            StarCount.transform.parent.gameObject.SetActive(false);

            BtnLock.SetActive(true);
            BtnGo.gameObject.SetActive(false);
        }

        RefreshButton();
        // Arrows hide at the ends of the list, e.g. with 5 chapters the right arrow hides at index
        // 4.
        BtnLeft.SetActive(_index == 0 ? false : true);
        BtnRight.gameObject.SetActive(_index == _chapterIds.Count - 1 ? false : true);

    }

    public void RefreshButton()
    {
        t_chapter config = DataManager.Inst.GetChapter(_chapterIds[_index]);
        bool isUnlock = ChapterManager.Inst.IsChapterUnlock(config.id);
        // While the current chapter is locked, the right arrow is grayed and not interactable, so
        // the player cannot move past it.
        BtnRight.material = isUnlock ? null : GrayMat;
        BtnRight.GetComponent<Button>().interactable = isUnlock;
    }

    public void RefreshStar()
    {
        t_chapter config = DataManager.Inst.GetChapter(_chapterIds[_index]);
        int goalCount, totalCount;
        ChapterManager.Inst.GetChapterStarCount(config.id, out goalCount, out totalCount);
        StarCount.text = goalCount + "/" + totalCount;
        Color color = Color.white;
        // The star icon shows at half alpha until every star is earned, e.g. 12/15 is dim and
        // 15/15 is opaque.
        if (goalCount < totalCount)
        {
            color = new Color(1, 1, 1, 0.5f);
        }
        Star.color = color;
        StarCount.transform.parent.gameObject.SetActive(true);
    }

    public void SetBack(bool isGray)
    {
        // Acts on the backdrop that Refresh last activated, so Refresh must have run first.
        // Passing true includes inactive child images.
        Image[] ary = _lastBack.GetComponentsInChildren<Image>(true);
        for (int i = 0; i < ary.Length; i++)
        {
            ary[i].material = isGray ? GrayMat : null;
        }

    }
}
