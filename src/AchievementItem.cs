/*
 * Shows one achievement row. Init stores the config record, hides the reward toast and calls
 * Refresh, which reads the received and finished state and the progress value from
 * AchievementManager to set sprites, texts and whether the receive button works. Clicking receive
 * asks the manager to grant the reward and redraws the row. It then has the parent window update
 * its trophy hint and shows the toast with the localized prompt followed by the reward amount.
 */
using Config;
using UnityEngine;
using UnityEngine.UI;

public class AchievementItem : ComponentBase
{
    public WindowAchievement Parent;

    //成就图标
    public Image Icon;

    public Image State;

    public Sprite Unlock;
    public Sprite Lock;

    public Sprite Received;
    public Sprite Gold;

    //成就名
    public Text Name;
    //成就描述
    public Text Desc;
    //成就进度
    public Text Progress;
    //成就奖励数值
    public Text Currency;
    //领取飞星币成功提示
    public Text Receive;

    public CanvasRenderer ButtenRenderer;
    public Button ButtonReceive;

    private t_achievement _achievement;

    public GameObject Hint;

    public void Init(t_achievement achievement)
    {
        _achievement = achievement;
        Receive.transform.parent.gameObject.SetActive(false);
        Refresh();
    }

    public void OnButtonReceiveClick()
    {
        SingletonTemplate<AchievementManager>.Inst.Receive(_achievement.id);
        Refresh();
        Parent.RefreshTrophyHint();
        Receive.text = SingletonTemplate<ConfigManager>.Inst.GetLanguage((int)LanguageId.achievement_tishi) + " +" + _achievement.reward;
        Receive.transform.parent.gameObject.SetActive(true);
    }    

    private void Refresh()
    {
        bool received = SingletonTemplate<AchievementManager>.Inst.IsReceived(_achievement.id);
        bool finished = SingletonTemplate<AchievementManager>.Inst.IsFinished(_achievement.id);

        // The claimable hint and the button's interactable state follow one rule: the achievement
        // is finished but not yet received.
        Hint.SetActive(!received && finished);
        State.sprite = received ? Received : Gold;
                
        Icon.sprite = finished ? Unlock : Lock;

        ButtonReceive.interactable = (!received && finished);

        Name.text = SingletonTemplate<ConfigManager>.Inst.GetLanguage(_achievement.name);
        Desc.text = SingletonTemplate<ConfigManager>.Inst.GetLanguage(_achievement.text);
        Currency.text = _achievement.reward.ToString();
        int value = SingletonTemplate<AchievementManager>.Inst.GetValue((AchievementType)_achievement.type, _achievement.parameter);
        // Progress is capped at max, so a value of 12 against a max of 10 shows "10/10".
        if (value > _achievement.max)
        {
            value = _achievement.max;
        }
        Progress.text = value + "/" + _achievement.max;
    }
}
