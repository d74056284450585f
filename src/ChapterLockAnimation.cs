/*
 * Plays the lock-break clip with a sound. Its two later steps un-gray the parent's chapter
 * backdrop, then swap the lock button for the go button and refresh the parent's stars and right
 * arrow.
 */
using UnityEngine;

public class ChapterLockAnimation : ComponentBase
{
    public WindowChapterChoose Parent;

    public Animator ButtonGo;
    public Animator ButtonLock;

    public void Play()
    {
        ButtonLock.Play("Button_lock_break", 0, 0);
        SoundManager.Inst.PlaySound(Sound.Unlock);
    }

    public void OnLockOpen()
    {
        SoundManager.Inst.PlaySound(Sound.Unlock2);
        Parent.SetBack(false);
    }

    public void OnAnimEnd()
    {
        ButtonGo.gameObject.SetActive(true);
        ButtonLock.gameObject.SetActive(false);
        ButtonGo.Play("Button_go_appear", 0, 0);
        Parent.RefreshStar();
        Parent.RefreshButton();
    }
}
