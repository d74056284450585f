using System;

/// <summary> 关卡存档 </summary>
[Serializable]
public class Level
{
    public int Id;
    public int Star;        //最好成绩
    public float Seconds;
    public bool IsCanHint;  //已购买提示
    public bool IsReceive;  //已领取关卡道具

    /// <summary>
    /// Star and Seconds start at 0, and the flags start false.
    /// </summary>
    public Level(int id)
    {
        Id = id;
    }
}
