using UnityEngine.UI;

/// <summary>
/// 关卡提示: args[0] 关卡的 player_hint (多语言id)
/// </summary>
public class WindowHint : WindowBase
{
    public Text Content;

    public override void OnOpen(params object[] args)
    {
        base.OnOpen(args);

        Content.text = SingletonTemplate<ConfigManager>.Inst.GetLanguage(int.Parse((string)args[0]));
    }
}
