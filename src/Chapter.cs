using System;

/// <summary> 章节存档 </summary>
[Serializable]
public class Chapter
{
    public int Id;
    public bool IsBuy;  //已解锁

    /// <summary>
    /// IsBuy starts false; ChapterContainer unlocks chapter 1 only.
    /// </summary>
    public Chapter(int id)
    {
        Id = id;
    }
}
