/*
 * Runs a two-stage chapter switch. Play starts the actor's exit clip and, half a second later, the
 * screen's in clip. OnInFinish swaps to the matching out clip and fires the stored callback, and
 * OnOutFinish brings the actor back and clears IsPlaying. The direction passed to Play picks every
 * clip name.
 */
using System;
using System.Collections;
using UnityEngine;

public class ChapterAnimation : ComponentBase
{
    public Animator ScreenAnim;
    public Animator ActorAnim;

    private Action _callback;
    private string _screenName;
    private Vector2 _start = new Vector2(0, 54);
    private bool _isLeft;
    public bool IsPlaying;
    

    public void Play(bool isLeft, Action callback = null)
    {
        IsPlaying = true;
        _isLeft = isLeft;
        _screenName = isLeft ? "Chapter_switch_in" : "Chapter_switch_right_in";
        string anim = !isLeft ? "Player_move_left_out" : "Player_move_right_out";
        // The coroutine delays the screen clip by 0.5 s, so the actor's exit clip is seen first.
        StartCoroutine(OnPlayerOut());
        ActorAnim.Play(anim, 0, 0);
        _callback = callback;
    }

    IEnumerator OnPlayerOut()
    {
        yield return new WaitForSeconds(0.5f);
        ScreenAnim.Play(_screenName, 0, 0);
    }

    public void OnInFinish()
    {
        _screenName = _isLeft ? "Chapter_switch_out" : "Chapter_switch_right_out";
        ScreenAnim.Play(_screenName, 0, 0);
        _callback?.Invoke();
    }

    public void OnOutFinish()
    {
        string anim = !_isLeft ? "Player_move_left_in" : "Player_move_right_in";
        ActorAnim.Play(anim, 0, 0);
        IsPlaying = false;
    }
}
