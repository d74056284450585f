/*
 * Plays a cutscene of full-screen clips laid side by side under ClipRoot. Each clip jitters in
 * scale for DURATION seconds. ClipRoot then slides left one screen width over MOVE_DURATION, snaps
 * to the exact offset and plays a sound for that clip. Two bars drift left the whole time. Moving
 * past the last clip closes the window, which resumes music and runs the callback given to OnOpen.
 */
using System;
using UnityEngine;

public class WindowFilm : WindowBase, IUpdate
{
    const float DURATION = 3;
    const float MOVE_DURATION = 0.2f;
    const float SCALE_OFFSET = 0.8f;
    const float BAR_MOVE_SPEED = 100;

    public RectTransform ClipRoot;
    public RectTransform BarUp;
    public RectTransform BarDown;

    private Action _callback;
    private float _width;
    private float _time;
    private bool _isMove;
    private int _index;

    /// <summary>
    /// Sizes every clip to this window's rect, so one clip width equals _width, the slide step.
    /// </summary>
    void Start()
    {
        RectTransform rect = transform as RectTransform;
        _width = rect.rect.width;
        float height = rect.rect.height;
        for (int i = 0; i < ClipRoot.childCount; i++)
        {
            RectTransform rt = ClipRoot.GetChild(i).GetComponent<RectTransform>();
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, _width);
            rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, height);
        }
    }

    public override void OnOpen(params object[] args)
    {
        base.OnOpen(args);
        // The optional first argument must be an Action; any other type throws on the cast.
        _callback = args.Length > 0 ? (Action)args[0] : null;
        SoundManager.Inst.PlaySound(Sound.WindowFilmMeteorite);
        SoundManager.Inst.StopMusic();
    }

    public override void OnClose()
    {
        base.OnClose();
        SoundManager.Inst.ResumeMusic();
        WindowManager.Inst.CloseWindow(name);
        _callback?.Invoke();
        _callback = null;
    }

    public void OnUpdate()
    {
        // The bars move at a fixed speed, independent of the hold and slide phases.
        float upX = BarUp.anchoredPosition.x - Time.deltaTime * BAR_MOVE_SPEED;
        float downX = BarDown.anchoredPosition.x - Time.deltaTime * BAR_MOVE_SPEED;
        BarUp.anchoredPosition = new Vector2(upX, BarUp.anchoredPosition.y);
        BarDown.anchoredPosition = new Vector2(downX, BarDown.anchoredPosition.y);

        _time += Time.deltaTime;
        // In the hold phase, once DURATION passes, the index advances and the slide starts on the
        // same frame; passing the last clip closes the window instead.
        if (!_isMove)
        {
            if (_time >= DURATION)
            {
                _index++;
                _isMove = true;
                _time = 0;
                if (_index >= ClipRoot.childCount)
                {
                    OnClose();
                    return;
                }
            }
            else
            {
                RectTransform rect = ClipRoot.GetChild(_index).GetComponent<RectTransform>();
                // Each frame adds a random change of at most 0.8 × 0.08 × deltaTime per axis, e.g.
                // about ±0.001 at 60 fps, so the clip wanders slowly.
                float scaleX = rect.localScale.x + UnityEngine.Random.Range(-SCALE_OFFSET, SCALE_OFFSET) * (Time.deltaTime * 0.08f);
                float scaleY = rect.localScale.y + UnityEngine.Random.Range(-SCALE_OFFSET, SCALE_OFFSET) * (Time.deltaTime * 0.08f);
                rect.localScale = new Vector3(scaleX, scaleY, 1);
            }
        }

        if (_isMove)
        {
            // The slide covers one width in 0.2 s, but per-frame steps miss the exact spot, so the
            // end snaps to -_index * width, e.g. index 2 on a 1080-wide window lands at -2160.
            float clipX = ClipRoot.anchoredPosition.x - _width / MOVE_DURATION * Time.deltaTime;
            ClipRoot.anchoredPosition = new Vector2(clipX, ClipRoot.anchoredPosition.y);
            if (_time >= MOVE_DURATION)
            {
                ClipRoot.anchoredPosition = new Vector2(-_index * _width, ClipRoot.anchoredPosition.y);
                _time = 0;
                _isMove = false;
                if (_index == 2)
                {
                    iTween.ShakePosition(ClipRoot.GetChild(_index).gameObject, new Vector3(0.2f, 0.2f, 0), 0.5f);
                }
                // Sound ids are offset from the first film sound by the clip index, so the clips'
                // sounds must be consecutive in the enum.
                SoundManager.Inst.PlaySound(Sound.WindowFilmMeteorite + _index);
            }
        }
    }
}
