/*
 * Shows the name of the achievement whose int id is args[0], resolved through DataManager and
 * ConfigManager, then closes itself after DURATION seconds via Invoke.
 */
using UnityEngine.UI;

/// <summary>
/// 成就达成提示: args[0] 成就id, 显示成就名, 几秒后自动隐藏
/// </summary>
public class WindowAchievementHint : WindowBase
{
    const float DURATION = 2;

    public Text Name;

    public override void OnOpen(params object[] args)
    {
        base.OnOpen(args);

        var achievement = SingletonTemplate<DataManager>.Inst.GetAchievement((int)args[0]);
        Name.text = SingletonTemplate<ConfigManager>.Inst.GetLanguage(achievement.name);
        Invoke(nameof(OnClose), DURATION);
    }
}
