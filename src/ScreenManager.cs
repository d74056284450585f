/*
 * Builds the screen-switch overlay lazily on first use by instantiating the UI/Menu_switch prefab
 * onto the Top UI layer. Every later in or out animation reuses the same SwitchAnimator.
 */
using System;
using UnityEngine;

/// <summary>
/// 切屏遮罩动画: SwitchAnimator放在UI/Menu_switch的动画对象上, 动画的OnFinished事件才能送到它
/// </summary>
public class ScreenManager : SingletonTemplate<ScreenManager>
{
    private SwitchAnimator _switch;

    public void SwitchAnimation(bool isIn, Action callback = null)
    {
        if (_switch == null)
        {
            Animator anim = GameObject.Instantiate(Resources.Load<Animator>("UI/Menu_switch"));
            UIManager.Inst.Add(anim.transform, UILayer.Top);
            _switch = anim.GetComponent<SwitchAnimator>();
        }
        _switch.Play(isIn, callback);
    }
}
