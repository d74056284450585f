using UnityEngine.UI;

/// <summary>
/// 设置里的语言开关: 同一个 ToggleGroup 里只开一个, 兄弟顺序就是 ConfigManager.LanguageType 的顺序
/// </summary>
public class UIToggle : Toggle
{
}
