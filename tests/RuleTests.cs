using Xunit;

/// <summary> The rules the jobs rest on: stock across packs, best results, achievements. </summary>
public class RuleTests
{
    private const int Hint = (int)ShopType.Hint;

    [Fact]
    public void UseByTypeTakesFromSeveralPacksAndNeverFromTooFew()
    {
        new GameRun();
        ShopManager.Inst.AddProp(301);
        ShopManager.Inst.AddProp(302);
        Assert.Equal(13, ShopManager.Inst.GetCountByType(Hint));
        Assert.True(ShopManager.Inst.UseByType(Hint, 5));
        Assert.Equal(8, ShopManager.Inst.GetCountByType(Hint));
        Assert.False(ShopManager.Inst.UseByType(Hint, 9));
        Assert.Equal(8, ShopManager.Inst.GetCountByType(Hint));
        Assert.Equal(0, ShopManager.Inst.GetCountByType((int)ShopType.Invincible));
    }

    [Fact]
    public void UnlimitedPackIsNeverUsedUp()
    {
        new GameRun();
        ShopManager.Inst.AddProp(301);
        ShopManager.Inst.AddProp(303);
        ShopManager.Inst.AddProp(301);
        Assert.Equal(-1, ShopManager.Inst.GetCountByType(Hint));
        Assert.True(ShopManager.Inst.UseByType(Hint, 100));
        Assert.Equal(-1, ShopManager.Inst.GetCountByType(Hint));
    }

    [Fact]
    public void ChangeLevelKeepsTheBestResultAndCountsItsAchievements()
    {
        new GameRun();
        var chapters = ChapterManager.Inst;
        chapters.ChangeLevel(101, 2, 30f);
        chapters.ChangeLevel(101, 1, 10f);
        Assert.Equal(2, chapters.GetLevelData(101).Star);
        Assert.Equal(30f, chapters.GetLevelData(101).Seconds);
        chapters.ChangeLevel(101, 2, 20f);
        chapters.ChangeLevel(101, 2, 25f);
        Assert.Equal(20f, chapters.GetLevelData(101).Seconds);
        Assert.Equal(2, AchievementManager.Inst.GetValue(AchievementType.TotalStar));

        chapters.ChangeLevel(101, 3, 12f);
        chapters.ChangeLevel(101, 3, 10f);
        Assert.Equal(10f, chapters.GetLevelData(101).Seconds);
        Assert.Equal(3, AchievementManager.Inst.GetValue(AchievementType.TotalStar));
        Assert.Equal(1, AchievementManager.Inst.GetValue(AchievementType.ChapterStar3, "1"));
        Assert.Equal(1, AchievementManager.Inst.GetValue(AchievementType.FullStarAndPass));
        Assert.Equal(3, chapters.GetAllStar());
    }

    [Fact]
    public void AchievementsCompleteWithAndWithoutParameter()
    {
        var game = new GameRun();
        var achievements = AchievementManager.Inst;
        achievements.AddValue(AchievementType.ChapterStar3, "2", 3);
        Assert.False(achievements.IsFinished(2));
        Assert.False(game.IsOpen("WindowAchievementHint"));
        achievements.AddValue(AchievementType.ChapterStar3, "1", 3);
        Assert.True(achievements.IsFinished(2));
        Assert.True(game.IsOpen("WindowAchievementHint"));
        game.Do("call UIRoot/Message/WindowAchievementHint OnClose");

        achievements.AddValue(AchievementType.Dead, 9);
        Assert.False(achievements.IsFinished(4));
        achievements.AddValue(AchievementType.Dead, 1);
        Assert.True(achievements.IsFinished(4));
        Assert.True(game.IsOpen("WindowAchievementHint"));
        Assert.Equal(2, achievements.GetAchievemntNotReceiveCount());
    }
}
