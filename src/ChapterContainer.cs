/*
 * Serializable save for chapters and levels, each keyed by id, plus the last chapter index.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 章节与关卡存档
/// </summary>
[Serializable]
public class ChapterContainer
{
    public int LastChapterIndex;
    public Dictionary<int, Chapter> ChapterDict = new Dictionary<int, Chapter>();
    public Dictionary<int, Level> LevelDict = new Dictionary<int, Level>();

    /// <summary>
    /// 第一章默认开启
    /// </summary>
    public ChapterContainer()
    {
        // A freshly constructed container starts with chapter 1 already unlocked.
        var chapter = new Chapter(1);
        chapter.IsBuy = true;
        ChapterDict[chapter.Id] = chapter;
    }
}
