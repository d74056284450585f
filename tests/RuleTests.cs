/*
 * Calls the managers and SurfaceUtil directly, with no input, and checks the numbers they keep.
 * The rules covered are hint stock spread over packs including an unlimited one, keeping the best
 * level result and the achievements fed by it, and achievements with and without a parameter. It
 * also checks locations and lengths on a surface outline and the formats of time texts.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary> The rules the game rests on: stock across packs, best results, achievements. </summary>
public class RuleTests
{
    /// <summary>
    /// The item type code that the stock checks below count and spend.
    /// </summary>
    private const int Hint = (int)ShopType.Hint;

    [Fact]
    public void UseByTypeTakesFromSeveralPacksAndNeverFromTooFew()
    {
        new GameRun();
        // The two packs add up to 13 hints. Using 5 takes from them together and leaves 8, and
        // asking for 9 fails and takes nothing.
        ShopManager.Inst.AddProp(301);
        ShopManager.Inst.AddProp(302);
        Assert.Equal(13, ShopManager.Inst.GetCountByType(Hint));
        Assert.True(ShopManager.Inst.UseByType(Hint, 5));
        Assert.Equal(8, ShopManager.Inst.GetCountByType(Hint));
        Assert.False(ShopManager.Inst.UseByType(Hint, 9));
        Assert.Equal(8, ShopManager.Inst.GetCountByType(Hint));
        // Types that have never been added count 0.
        Assert.Equal(0, ShopManager.Inst.GetCountByType((int)ShopType.Invincible));
    }

    [Fact]
    public void UnlimitedPackIsNeverUsedUp()
    {
        new GameRun();
        // Pack 303 makes the count -1, meaning unlimited, and adding 301 afterwards does not
        // change it. Using 100 succeeds and the count stays -1.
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
        // 2 stars in 30 s and then 1 star in 10 s keeps 2 stars and 30 s: a result with fewer
        // stars never replaces the best, even if it is faster.
        chapters.ChangeLevel(101, 2, 30f);
        chapters.ChangeLevel(101, 1, 10f);
        Assert.Equal(2, chapters.GetLevelData(101).Star);
        Assert.Equal(30f, chapters.GetLevelData(101).Seconds);
        // At equal stars the lower time wins: 20 replaces 30 and 25 does not replace 20. TotalStar
        // is 2, the best star count rather than the sum of all four results.
        chapters.ChangeLevel(101, 2, 20f);
        chapters.ChangeLevel(101, 2, 25f);
        Assert.Equal(20f, chapters.GetLevelData(101).Seconds);
        Assert.Equal(2, AchievementManager.Inst.GetValue(AchievementType.TotalStar));

        // At 3 stars, 12 s and then 10 s keeps 10. TotalStar rises to 3, and ChapterStar3 for
        // chapter "1" and FullStarAndPass each count 1.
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
        // The ChapterStar3 value added under "2" leaves achievement 2 unfinished. The same value
        // under "1" finishes it and opens the hint window.
        achievements.AddValue(AchievementType.ChapterStar3, "2", 3);
        Assert.False(achievements.IsFinished(2));
        Assert.False(game.IsOpen("WindowAchievementHint"));
        achievements.AddValue(AchievementType.ChapterStar3, "1", 3);
        Assert.True(achievements.IsFinished(2));
        Assert.True(game.IsOpen("WindowAchievementHint"));
        game.Do("call UIRoot/Message/WindowAchievementHint OnClose");

        // The Dead achievement has no parameter: 9 is not enough for achievement 4 and the tenth
        // finishes it. Two achievements are then finished but not received.
        achievements.AddValue(AchievementType.Dead, 9);
        Assert.False(achievements.IsFinished(4));
        achievements.AddValue(AchievementType.Dead, 1);
        Assert.True(achievements.IsFinished(4));
        Assert.True(game.IsOpen("WindowAchievementHint"));
        Assert.Equal(2, achievements.GetAchievemntNotReceiveCount());
    }

    [Fact]
    public void SurfaceLocationsAndLengthsFollowTheOutline()
    {
        new GameRun();
        var level = Object.Instantiate(Resources.Load<GameObject>("Level/Prefab/101"));
        EdgeVertex[] edges = level.transform.Find("PlanetA").GetComponent<AttractSurface>().EdgeVtxs;
        // The length of the first edge is the unit for the expected lengths below.
        float edge = edges[0].Length;
        Assert.Equal(32, edges.Length);

        // Locations count in edges: 5.5 is the midpoint between vertices 5 and 6. A point 2 units
        // out along edge 5's normal maps back to 5.5, and the normal there points away from the
        // centre.
        Vector2 middle = (edges[5].Point + edges[6].Point) / 2;
        Assert.Equal(5.5f, SurfaceUtil.GetSurfaceLocation(middle + edges[5].Normal * 2, edges), 2);
        Assert.True(Vector2.Distance(middle, SurfaceUtil.GetSurfaceVertex(5.5f, edges)) < 0.01f);
        Assert.True(Vector2.Dot(SurfaceUtil.GetSurfaceNormal(5.5f, edges), middle.normalized) > 0.99f);

        // Below a plank near its left end: the bottom edge is nearest, not the top edge it lies far along.
        var plank = level.transform.Find("PlanetA").GetComponent<AttractSurface>();
        // The point (0.5, -0.6) lies 0.6 below the bottom edge, and 0.5 along a 10-unit edge gives
        // location 0.05.
        plank.Points = new List<Vector2> { new Vector2(0, 0), new Vector2(10, 0), new Vector2(10, 1), new Vector2(0, 1) };
        Assert.Equal(0.05f, SurfaceUtil.GetSurfaceLocation(new Vector2(0.5f, -0.6f), Object.Instantiate(plank).EdgeVtxs), 2);

        // 4.75 − 2.25 = 2.5 edges. From 1.5 to 30.2 the way past vertex 0 is 1.8 + 1.5 = 3.3 edges
        // rather than 28.7, and both argument orders give the same length.
        Assert.Equal(2.5f * edge, SurfaceUtil.GetSurfaceLength(2.25f, 4.75f, edges), 1);
        Assert.Equal(3.3f * edge, SurfaceUtil.GetSurfaceLength(1.5f, 30.2f, edges), 1);
        Assert.Equal(3.3f * edge, SurfaceUtil.GetSurfaceLength(30.2f, 1.5f, edges), 1);
    }

    [Fact]
    public void TimesAreShownAsTheHudAndCooldownsWriteThem()
    {
        // 75.5 s is shown as 1 minute, 15 seconds and 50 hundredths, and 3661 s as 1 hour, 1
        // minute and 1 second.
        Assert.Equal("1'15''50", GameUtil.GetTimeText(75.5f));
        Assert.Equal("01:01:01", GameUtil.GetCooldownText(3661));
    }
}
