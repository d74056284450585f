/*
 * Pauses a level and offers resume, replay, skip, menu and settings. Opening sets Time.timeScale
 * to 0, and OnClose restores it to 1. The stars and time shown come from the stored ChapterManager
 * level data, not from the HUD's live counters.
 */
using UnityEngine;
using UnityEngine.UI;

public class WindowPause : WindowBase
{
    public GameObject[] Stars;
    public Text TextTime;

    public override void OnOpen(params object[] args)
    {
        base.OnOpen(args);

        // Zero time scale stops the level timer, because its deltaTime becomes 0.
        Time.timeScale = 0;

        var level = SingletonTemplate<ChapterManager>.Inst.GetLevelData(SingletonTemplate<LevelManager>.Inst.GetLevelId());
        RefreshStar(level.Star);
        TextTime.text = GameUtil.GetTimeText(level.Seconds);
    }

    public void OnPlayButtonClick()
    {
        OnClose();
    }

    /// <summary>
    /// Replay and skip run their level action first and then close, which restores the time scale.
    /// </summary>
    public void OnReplayButtonClick()
    {
        SingletonTemplate<LevelManager>.Inst.ResetLevel();
        OnClose();
    }

    public void OnSkipButtonClick()
    {
        SingletonTemplate<LevelManager>.Inst.NextLevel();
        OnClose();
    }

    public void OnMenuButtonClick()
    {
        // This switches state without calling OnClose here.
        SingletonBehaviour<GameManager>.Inst.FSM.Switch("GameStateMain", "WindowLevelChoose");
    }

    public void OnSettingButtonClick()
    {
        SingletonTemplate<WindowManager>.Inst.OpenWindow("WindowOption", UILayer.Popup);
    }

    public override void OnClose()
    {
        base.OnClose();

        Time.timeScale = 1;
    }

    private void RefreshStar(int star)
    {
        // The first star icons are shown, up to the stored count.
        for (int i = 0; i < Stars.Length; i++)
        {
            if (i < star)
            {
                Stars[i].SetActive(true);
            }
            else
            {
                Stars[i].SetActive(false);
            }
        }
    }
}
