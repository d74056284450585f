/// <summary>
/// Base for UI windows that WindowManager shows and hides by toggling the GameObject. OnOpen first
/// plays the sound id in _playOpenSound unless it is -1, and Init runs the subclass's AddListeners.
/// </summary>
public abstract class WindowBase : ComponentBase
{
    // 【默认】打开时播放的音效
    protected int _playOpenSound = -1;

    public virtual void OnOpen(params object[] args)
    {
        if (_playOpenSound != -1) SoundManager.Inst.PlaySound(_playOpenSound, false);
        gameObject.SetActive(true);
    }

    public virtual void Init()
    {
        AddListeners();
    }

    /// <summary>
    /// 隐藏窗口
    /// </summary>
    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void OnClose()
    {
        gameObject.SetActive(false);
    }

    protected virtual void AddListeners() {}
}
