/*
 * Stores per-chapter purchase flags and each level's best result in a ChapterContainer persisted
 * to a file, and combines them with level and chapter config from DataManager. Writes go through
 * ChangeChapter and the ChangeLevel overloads, and each one saves at once. The star-based
 * ChangeLevel also feeds achievement counters and analytics when a result improves. Load must run
 * before the other calls, and it resaves the loaded container immediately.
 */
using System.IO;
using UnityEngine;

public class ChapterManager : SingletonTemplate<ChapterManager> {

    private ChapterContainer _container;
    
    public int CurrentChapterId = 1;

    public int GetLastChapterIndex() {
        return _container.LastChapterIndex;
    }

    public void ChangeLastChapterIndex(int index) {
        _container.LastChapterIndex = index;
        Save();
    }

    /// <summary>
    /// A chapter counts as unlocked only when its stored entry has IsBuy set; chapters never
    /// recorded are locked.
    /// </summary>
    public bool IsChapterUnlock(int id) {
        if (_container.ChapterDict.ContainsKey(id)) {
            var chapter = _container.ChapterDict[id];
            if (chapter.IsBuy) return true;
        }

        return false;
    }
    
    /// <summary>
    /// Sums saved stars and config maximum stars over the chapter's level list; e.g. saved stars of
    /// 3 and 2, each out of 3, give current 5 and total 6.
    /// </summary>
    public void GetChapterStarCount(int id, out int current, out int total) {
        var t = DataManager.Inst.GetChapter(id);
        var len = t.level.Count;

        current = 0;
        total = 0;
        for (int i = 0; i < len; i++) {
            var levelId = t.level[i];
            current += GetLevelStar(levelId);
            var lt = DataManager.Inst.GetLevel(levelId);
            total += lt.star;
        }
    }

    /// <summary>
    /// Counts only levels that have a saved entry, across all chapters.
    /// </summary>
    public int GetAllStar() {
        var total = 0;
        foreach (var kv in _container.LevelDict) {
            var t = kv.Value;
            total += t.Star;
        }

        return total;
    }
    
    public void ChangeChapter(int id, bool isBuy) {
        Chapter chapter;
        if (_container.ChapterDict.ContainsKey(id)) chapter = _container.ChapterDict[id];
        else chapter = new Chapter(id);

        chapter.IsBuy = isBuy;
        _container.ChapterDict[id] = chapter;
        Save();
    }

    public void ChangeLevel(int id, int star, float seconds) {
        Level level;
        if (_container.LevelDict.ContainsKey(id)) level = _container.LevelDict[id];
        else level = new Level(id);
        
        // A result is kept only if it has more stars, or equal stars with a faster time, or equal
        // stars when no time is recorded yet (Seconds 0).
        if (level.Star < star || (level.Star == star && (seconds < level.Seconds || level.Seconds == 0))) {

            // ChapterStar3 is counted under the level's chapter id the first time this level
            // reaches 3 stars.
            if (star == 3 && level.Star < 3) {
                var t = DataManager.Inst.GetLevel(id);
                AchievementManager.Inst.AddValue(AchievementType.ChapterStar3, t.chapter.ToString(), 1);
            }

            // FullStarAndPass counts for the level's first 3-star result at or under 15 seconds:
            // the stored result either had fewer stars or took longer than 15 seconds.
            if (star == 3 && seconds <= 15) {
                if (level.Star < 3 || level.Seconds > 15) {
                    AchievementManager.Inst.AddValue(AchievementType.FullStarAndPass, 1);
                }
            }
            // Adds only the gain; e.g. going from 1 to 3 stars adds 2, and a faster time with
            // equal stars adds 0.
            AchievementManager.Inst.AddValue(AchievementType.TotalStar, star - level.Star);
            
            level.Star = star;
            level.Seconds = seconds;
            
            _container.LevelDict[id] = level;
            Save();
            
            AnalyticsManager.Inst.LevelStar(id, star);
        }
    }

    public void ChangeLevel(int id, bool hint) {
        Level level;
        if (_container.LevelDict.ContainsKey(id)) level = _container.LevelDict[id];
        else level = new Level(id);

        level.IsCanHint = hint;
        _container.LevelDict[id] = level;
        Save();
    }

    public void ChangeLevel(Level level) {
        _container.LevelDict[level.Id] = level;
        Save();
    }

    public int GetLevelStar(int id) {
        if (_container.LevelDict.ContainsKey(id)) {
            var level = _container.LevelDict[id];
            return level.Star;
        }

        return 0;
    }

    public Level GetLevelData(int id) {
        if (_container.LevelDict.ContainsKey(id)) {
            var level = _container.LevelDict[id];
            return level;
        }

        return new Level(id);
    }

    public void Load() {
        _container = FileUtil.Load<ChapterContainer>(GameSetting.CHAPTER_DATA_PATH);
        Save();
    }

    public void Clear() {
        _container = new ChapterContainer();
        File.Delete(GameSetting.CHAPTER_DATA_PATH);
    }
    
    private void Save() {
        FileUtil.Save(GameSetting.CHAPTER_DATA_PATH, _container);
    }
}
