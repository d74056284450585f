/// <summary> 成就类型 (t_achievement.type) </summary>
public enum AchievementType
{
    TotalStar = 1,          //累计星星
    ChapterStar3 = 2,       //某章节三星关卡数, 参数为章节id
    FullStarAndPass = 3,    //15秒内三星过关
    Dead = 4,               //死亡次数
    UseHint = 5,            //使用提示
    UseInvincible = 6,      //使用无敌
    UseBubble = 7,          //使用泡泡
    UseVortex = 8,          //使用漩涡
    Ads = 9,                //观看广告
}
