/*
 * Keeps achievement progress counters in an AchievementData object that is loaded from and saved
 * to a file, and pays out rewards. Every AddValue call adds to a counter, saves immediately, then
 * compares the new total with each configured achievement of that type and opens a hint window
 * when it equals that achievement's max. Counters are kept either per type or, when a string
 * parameter is given, per type and parameter. Load or Clear must run first, as _achievementData
 * starts null and the other methods read it.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class AchievementManager : SingletonTemplate<AchievementManager> {
    
    private AchievementData _achievementData;
    
    /// <summary>
    /// Creates the inner dictionary on first use of a type; e.g. ChapterStar3 with param "2" and
    /// value 1 starts from 0 and stores 1.
    /// </summary>
    public void AddValue(AchievementType type, string param, int value) {
        Dictionary<string, int> dict = null;
        if (_achievementData.AchievementWithParamDict.ContainsKey(type)) dict = _achievementData.AchievementWithParamDict[type];
        else dict = new Dictionary<string, int>();

        var v = 0;
        if (dict.ContainsKey(param)) v = dict[param];
        v += value;
        dict[param] = v;

        _achievementData.AchievementWithParamDict[type] = dict;
        
        Save();
        
        CheckAchievement(type, v, param);
    }
    
    public void AddValue(AchievementType type, int value) {
        var v = 0;
        if (_achievementData.AchievementDict.ContainsKey(type)) v = _achievementData.AchievementDict[type];
        v += value;
        _achievementData.AchievementDict[type] = v;
        
        Save();
        
        CheckAchievement(type, v);
    }

    /// <summary>
    /// Only ChapterStar3 reads the per-parameter table, keyed by arg. Every other type ignores arg
    /// and returns its plain counter, and anything never recorded gives 0.
    /// </summary>
    public int GetValue(AchievementType type, string arg = null) {
        if (type == AchievementType.ChapterStar3) {
            if (_achievementData.AchievementWithParamDict.ContainsKey(type)) {
                var dict = _achievementData.AchievementWithParamDict[type];
                if (dict.ContainsKey(arg)) return dict[arg];
            }
            return 0;
        }
        else {
            if (_achievementData.AchievementDict.ContainsKey(type)) return _achievementData.AchievementDict[type];
        }

        return 0;
    }

    /// <summary>
    /// Finished means the tracked value has reached the config max, so a value beyond max still
    /// counts.
    /// </summary>
    public bool IsFinished(int id) {
        var t = SingletonTemplate<DataManager>.Inst.GetAchievement(id);
        int value = GetValue((AchievementType)t.type, t.parameter);
        if (value >= t.max) return true;
        return false;
    }

    /// <summary>
    /// Callers are expected to check IsFinished and IsReceived first, because this method credits
    /// the coin reward on every call.
    /// </summary>
    public void Receive(int id) {
        _achievementData.ReceiveDict[id] = true;
        var t = SingletonTemplate<DataManager>.Inst.GetAchievement(id);
        SingletonTemplate<ShopManager>.Inst.AddCoin(t.reward);
        Save();
    }

    public bool IsReceived(int id) {
        if (_achievementData.ReceiveDict.ContainsKey(id)) return _achievementData.ReceiveDict[id];
        return false;
    }

    /// <summary>
    /// Returns true as soon as one configured achievement is finished but not yet received;
    /// GetAchievemntNotReceiveCount counts the same condition across the whole list.
    /// </summary>
    public bool AnyAchievementCanReceive() {
        var list = SingletonTemplate<ConfigManager>.Inst.GetAchievements();
        var count = list.Count;
        for (int i = 0; i < count; i++) {
            bool isReceived = AchievementManager.Inst.IsReceived(list[i].id);
            bool isFinished = AchievementManager.Inst.IsFinished(list[i].id);
            if (isReceived == false && isFinished == true) return true;
        }

        return false;
    }

    public int GetAchievemntNotReceiveCount() {
        var count = 0;
        var list = SingletonTemplate<ConfigManager>.Inst.GetAchievements();
        for (int i = 0; i < list.Count; i++) {
            bool isReceived = AchievementManager.Inst.IsReceived(list[i].id);
            bool isFinished = AchievementManager.Inst.IsFinished(list[i].id);
            if (isReceived == false && isFinished == true) count++;
        }

        return count;
    }

    public void Load() {
        _achievementData = FileUtil.Load<AchievementData>(GameSetting.ACHIEVEMENT_DATA_PATH);
    }

    /// <summary>
    /// Resets progress in memory and deletes the save file; the next Save writes the empty data
    /// back.
    /// </summary>
    public void Clear() {
        _achievementData = new AchievementData();
        File.Delete(GameSetting.ACHIEVEMENT_DATA_PATH);
    }

    private void CheckAchievement(AchievementType type, int value) {
        var list = ConfigManager.Inst.GetAchievements();
        var count = list.Count;
        for (int i = 0; i < count; i++) {
            var t = list[i];
            if (t.type == (int)type) {
                // The hint fires only when the counter equals max exactly; e.g. a step from 2 to 3
                // with max 3 opens it once, and later increments to 4 do not repeat it.
                if (value == t.max) {
                    WindowManager.Inst.OpenWindow("WindowAchievementHint", UILayer.Message, t.id);
                }
            }
        }
    }
    
    private void CheckAchievement(AchievementType type, int value, string param) {
        var list = ConfigManager.Inst.GetAchievements();
        var count = list.Count;
        for (int i = 0; i < count; i++) {
            var t = list[i];
            // Parameterised entries must match both the type and the parameter string, so each one
            // reacts only to the counter for its own parameter.
            if (t.type == (int)type && t.parameter == param) {
                if (value == t.max) {
                    WindowManager.Inst.OpenWindow("WindowAchievementHint", UILayer.Message, t.id);
                }
            }
        }
    }

    private void Save() {
        FileUtil.Save(GameSetting.ACHIEVEMENT_DATA_PATH, _achievementData);
    }
}
