/// <summary>
/// 自动广告: 关卡里的操作累计分数, 到达上限且广告已加载时播放一次非奖励视频, 分数重新开始
/// </summary>
public class AutoAds : SingletonTemplate<AutoAds>
{
    public const int MAX_SCORE = 20;

    private int _score;

    public void Init()
    {
        _score = 0;
    }

    public void AddScore(int score)
    {
        _score += score;
        // Example: 18 + 3 reaches 21; with an ad loaded the score resets and a non-reward video
        // plays, otherwise the score keeps growing.
        if (_score >= MAX_SCORE && ADSManager.Inst.IsLoaded())
        {
            _score = 0;
            ADSManager.Inst.PlayVideo(null, false);
        }
    }
}
