/*
 * Shows a modal message with one or two buttons. OnOpen expects args[0] to be the message language
 * id and args[1] a MessageBoxType. args[2] is an Action<bool> for Double and DoubleReverse, and
 * the confirm label's language id for any other type. Yes calls the callback with true and No with
 * false, then the box closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class WindowMessageBox : WindowBase
{
    public RectTransform BtnNo;
    public RectTransform BtnYes;
    public Text TextSure;
    public Text Content;
    public Animator Anim;

    private MessageBoxType _type;
    private Action<bool> _callback;
    private bool _isRevers;

    private float LeftX = 125.8f;
    private float RightX = 154.6f;

    public override void Init()
    {
        base.Init();

        _playOpenSound = 8;
    }

    public override void OnOpen(params object[] args)
    {
        base.OnOpen(args);

        int msg = (int)args[0];
        _type = (MessageBoxType)args[1];
        // Language id 3013 is the confirm label for both double types. A single-button box
        // replaces it with args[2].
        int sure = 3013;
        if (_type == MessageBoxType.Double)
        {
            _callback = (Action<bool>)args[2];
            Anim.Play("DoubleButton");
        }
        else if (_type == MessageBoxType.DoubleReverse)
        {
            _callback = (Action<bool>)args[2];
            Anim.Play("DoubleReverseButton");
        }
        else
        {
            sure = (int)args[2];
            // The callback is cleared so one from an earlier opening is not invoked.
            _callback = null;
            Anim.Play("SingleButton");
        }

        TextSure.text = SingletonTemplate<ConfigManager>.Inst.GetLanguage(sure);
        Content.text = SingletonTemplate<ConfigManager>.Inst.GetLanguage(msg);
    }

    public void OnButtonNoClick()
    {
        // A single-button box has no callback; only the Double types set one.
        if (_callback!=null)
        {
            _callback(false);
        }

        OnClose();
    }

    public void OnButtonYesClick()
    {
        if (_callback != null)
        {
            _callback(true);
        }

        OnClose();
    }
}
