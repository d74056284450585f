/*
 * Sets up the about window, filling its grade text with the localized string after the base window
 * has initialized.
 */
using Config;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 关于界面
/// </summary>
public class WindowAbout : WindowBase
{
    public Text Grade;

    public override void Init()
    {
        base.Init();
        Grade.text = SingletonTemplate<ConfigManager>.Inst.GetLanguage((int)LanguageId.about_grade);
    }
}    
