/*
 * Clears the input on every open. Confirming passes the typed code to CDKeyManager and closes the
 * window right after that call.
 */
using UnityEngine.UI;

/// <summary>
/// 输入兑换码, 确定后向服务器请求
/// </summary>
public class WindowCDKeyInput : WindowBase
{
    public InputField Input;

    public override void OnOpen(params object[] args)
    {
        base.OnOpen(args);

        Input.text = "";
    }

    public void OnButtonSureClick()
    {
        SingletonBehaviour<CDKeyManager>.Inst.Request(Input.text);
        OnClose();
    }
}
