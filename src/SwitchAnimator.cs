/*
 * Plays a screen-transition animation, loading it into the top UI layer on first use. The stored
 * callback is not cleared, so it runs on every OnFinished until Play replaces it.
 */
using UnityEngine;
using UnityEngine.UI;

public class SwitchAnimator : ComponentBase
{
    public Animator Anim;
    private System.Action _callback;

    public void Play(bool isIn, System.Action callback)
    {
        if(Anim == null)
        {
            Anim = Instantiate(Resources.Load<Animator>("UI/Menu_switch"));
            SingletonTemplate<UIManager>.Inst.Add(Anim.transform, UILayer.Top);
        }
        string animName = isIn ? "Menu_switch_in" : "Menu_switch_out";
        // Starting at normalized time 0 restarts the clip even if it is already playing.
        Anim.Play(animName, 0, 0);
        _callback = callback;
    }

    public void OnFinished()
    {
        if(_callback == null)
        {
            return;
        }
        _callback();
    }
}
