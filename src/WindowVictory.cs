/*
 * On open, takes the star count and time, records them for the current level through
 * ChapterManager.ChangeLevel, lights that many star objects and shows the formatted time. The
 * buttons then hand control to LevelManager, the game state machine, VictoryTV or ShareManager.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 过关窗口: args[0] 星星数, args[1] 用时(秒); 记录成绩, 下一关/重玩/返回关卡列表/看电视领金币/分享
/// </summary>
public class WindowVictory : WindowBase
{
    public GameObject[] Stars;
    public Text TextTime;
    public GameObject ButtonTV;
    public GoldEffect Effect;
    public Transform Coin;

    private int _star;

    public override void OnOpen(params object[] args)
    {
        base.OnOpen(args);

        _star = (int)args[0];
        // args[1] must be a boxed float, because unboxing a boxed double or int to float throws.
        float seconds = (float)args[1];
        // 只保留最好成绩, 成就和统计在 ChangeLevel 里
        SingletonTemplate<ChapterManager>.Inst.ChangeLevel(SingletonTemplate<LevelManager>.Inst.GetLevelId(), _star, seconds);

        for (int i = 0; i < Stars.Length; i++)
        {
            // With _star = 2 and three Stars, objects 0 and 1 show and object 2 is hidden.
            Stars[i].SetActive(i < _star);
        }
        TextTime.text = GameUtil.GetTimeText(seconds);
        ButtonTV.SetActive(true);
    }

    public void OnButtonNextClick()
    {
        OnClose();
        SingletonTemplate<LevelManager>.Inst.NextLevel();
    }

    public void OnButtonReplayClick()
    {
        OnClose();
        SingletonTemplate<LevelManager>.Inst.ResetLevel();
    }

    public void OnButtonMenuClick()
    {
        SingletonBehaviour<GameManager>.Inst.FSM.Switch("GameStateMain", "WindowLevelChoose");
    }

    public void OnButtonTVClick()
    {
        SingletonTemplate<VictoryTV>.Inst.PlayVideo(_star, this, () =>
        {
            // OnOpen shows the TV button again on every victory, and only VictoryTV's callback
            // hides it.
            ButtonTV.SetActive(false);
        });
    }

    public void OnButtonShareClick()
    {
        // The second argument is true only for a three-star result.
        SingletonTemplate<ShareManager>.Inst.Share(null, _star == 3);
    }

    /// <summary>
    /// 电视奖励到账: 金币从电视飞到金币栏
    /// </summary>
    public void TVGoldToText()
    {
        Effect.Begin(ButtonTV.transform.position, Coin.position);
    }
}
