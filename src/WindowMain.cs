/*
 * Runs the main menu window. The go button plays a tap animation, and 0.717 seconds later
 * OnButtonAnimationComplete picks a route. A player with no stars at all goes straight to level
 * 101, and anyone else gets the chapter choice while this window closes. A looping star sound
 * started by OnPlayStarSound is kept so OnClose can stop it.
 */
using UnityEngine;

public class WindowMain : WindowBase
{
    public Animator ButtonGoAnimator;
    public RectTransform EffectRawImage;

    private AudioSource _audioSource;

    public override void Init()
    {
        base.Init();

        EffectRawImage.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, EffectRawImage.rect.width);
    }

    public override void OnOpen(params object[] args)
    {
        base.OnOpen(args);

        SingletonTemplate<SoundManager>.Inst.PlaySound(4, false);
    }

    public void OnButtonGoClick()
    {
        SingletonTemplate<SoundManager>.Inst.PlaySound((int)SOUND_EFFECT.CLICK, false);

        ButtonGoAnimator.Play("ButtonGo_tap");

        // Invoke uses scaled time, so the delay stalls while timeScale is 0.
        Invoke(nameof(OnButtonAnimationComplete), 0.717f);
    }

    public void OnButtonShopClick()
    {
        SingletonTemplate<WindowManager>.Inst.OpenWindow("WindowShop", UILayer.Popup);
    }

    public void OnPlayStarSound()
    {
        // The looping source is kept for OnClose.
        _audioSource = SingletonTemplate<SoundManager>.Inst.PlaySound(9, true);
    }

    public void OnButtonRankClick()
    {
    }

    public void OnButtonAchievementClick()
    {
        SingletonTemplate<WindowManager>.Inst.OpenWindow("WindowAchievement", UILayer.Popup);
    }

    public void OnButtonOptionClick()
    {
        SingletonTemplate<WindowManager>.Inst.OpenWindow("WindowOption", UILayer.Popup);
    }

    private void OnButtonAnimationComplete()
    {
        // GetAllStar is zero only for a player who has earned no star anywhere.
        int star = SingletonTemplate<ChapterManager>.Inst.GetAllStar();
        if (star == 0)
        {
            SingletonBehaviour<GameManager>.Inst.FSM.Switch("GameStateLevel", 101);
        }
        else
        {
            SingletonTemplate<WindowManager>.Inst.OpenWindow("WindowChapterChoose", UILayer.Popup);
            OnClose();
        }
    }

    public override void OnClose()
    {
        base.OnClose();

        // The Unity object check skips a source that is null or already destroyed.
        if (_audioSource)
        {
            _audioSource.Stop();
        }
    }
}
