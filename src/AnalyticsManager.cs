/*
 * Sends Unity Analytics custom events, each with a fixed event name and a single-entry parameter
 * dictionary. Init tags the session with the device identifier from DeviceIdManager, so events
 * sent after it carry that user id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;

public class AnalyticsManager : SingletonTemplate<AnalyticsManager> {

    public void Init() {
        Analytics.SetUserId(DeviceIdManager.Inst.GetId());
    }

    public void LevelStar(int levelId, int star) {
        string eventName = "LevelStar";
        var dict = new Dictionary<string, object>();
        // The star count is the key and the level label the value; e.g. level 12 with 3 stars
        // sends {"3": "LevelId_12"}.
        dict.Add(star.ToString(), "LevelId_" + levelId);
        
        Analytics.CustomEvent(eventName, dict);
    }

    public void CurrentCoin(int coin) {
        string eventName = "CurrentCoin";
        var dict = new Dictionary<string, object>();
        dict.Add("CurrentCoin", coin);
        
        Analytics.CustomEvent(eventName, dict);
    }

    public void UnReceiveAchievement(int count) {
        string eventName = "Achievement";
        var dict = new Dictionary<string, object>();
        dict.Add("UnReceiveAchievement", count);
        
        Analytics.CustomEvent(eventName, dict);
    }

    public void Dead(int levelId) {
        string eventName = "Dead";
        var dict = new Dictionary<string, object>();
        // Dead and Restart share the key LevelId_id and differ only in their event name.
        dict.Add("LevelId_id", levelId);
        
        Analytics.CustomEvent(eventName, dict);
    }

    public void Restart(int levelId) {
        string eventName = "Restart";
        var dict = new Dictionary<string, object>();
        dict.Add("LevelId_id", levelId);
        
        Analytics.CustomEvent(eventName, dict);
    }

    public void AdsMode(string mode, bool isFinish) {
        string eventName = "AdsMode";
        var dict = new Dictionary<string, object>();
        // The mode string itself is the key, mapped to whether the ad finished.
        dict.Add(mode, isFinish);
        
        Analytics.CustomEvent(eventName, dict);
    }

    public void BuyMode(int shopId) {
        string eventName = "Buy";
        var dict = new Dictionary<string, object>();
        dict.Add("shop_id", shopId);
        
        Analytics.CustomEvent(eventName, dict);
    }
}
