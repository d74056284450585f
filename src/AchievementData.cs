/*
 * Serializable achievement save: one counter per AchievementType, counters per type keyed by a
 * string parameter, and a received flag per int key.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 成就存档
/// </summary>
[Serializable]
public class AchievementData
{
    public Dictionary<AchievementType, int> AchievementDict = new Dictionary<AchievementType, int>();
    public Dictionary<AchievementType, Dictionary<string, int>> AchievementWithParamDict = new Dictionary<AchievementType, Dictionary<string, int>>();
    public Dictionary<int, bool> ReceiveDict = new Dictionary<int, bool>();    //已领取奖励
}
