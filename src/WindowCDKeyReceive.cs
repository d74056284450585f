/*
 * Reward notice window. It shows a localized text, opens an external page from one button and
 * swaps itself for the key input window from the other.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowCDKeyReceive : WindowBase
{
    public Text Grade;

    public override void Init()
    {
        base.Init();

        Grade.text = ConfigManager.Inst.GetLanguage(2615);
    }

    public void OnFacebookButtonClick()
    {
        Application.OpenURL("https://www.facebook.com/ExampleGamePage/");
    }

    public void OnInputCDKeyButtonClick()
    {
        OnClose();
        WindowManager.Inst.OpenWindow("WindowCDKeyInput", UILayer.Popup);
    }
}
