/*
 * Wraps the TGSDK video-ad calls. Init registers the reward, failure and close callbacks and
 * preloads an ad. PlayVideo then stores one caller callback and shows the ad for a scene chosen by
 * isReward. Whichever SDK callback fires first reports true only on reward and false otherwise,
 * then clears the stored callback so later events for the same ad invoke nothing.
 */
using System;
using Together;
using UnityEngine;

public class ADSManager : SingletonBehaviour<ADSManager> {

    enum State {
        Null,
        Playing,
        Reward,
        Closed,
    }

    /// <summary>
    /// Holds one pending caller at a time; a second PlayVideo before the first ad ends replaces it.
    /// </summary>
    private Action<bool> _callback;

    private State _currentState = State.Null;
    
    public void Init() {
        TGSDK.SetDebugModel(false);
        TGSDK.Initialize("YOUR_TGSDK_APP_ID");
        TGSDK.AdRewardSuccessCallback = (string msg) => {
            AchievementManager.Inst.AddValue(AchievementType.Ads, 1);
            Debug.Log("视频奖励成功 !");
            _callback?.Invoke(true);
            _callback = null;
        };
        TGSDK.AdRewardFailedCallback = (string msg) => {
            Debug.Log("视频奖励失败 !");
            _callback?.Invoke(false);
            _callback = null;
        };
        TGSDK.AdCloseCallback = (string msg) => {
            Debug.Log("视频关闭 !");
            _callback?.Invoke(false);
            _callback = null;
        };
        
        TGSDK.PreloadAd();
    }

    public void PlayVideo(Action<bool> callback = null, bool isReward = true) {
        _callback = callback;

        string memo = isReward ? "YOUR_REWARD_AD_SCENE_ID" : "YOUR_VIDEO_AD_SCENE_ID";
        
        if (TGSDK.CouldShowAd(memo)) {
            TGSDK.ShowAd(memo);
        }
        else {
            MessageManager.Inst.Show(8024);
            // When no ad can be shown, the caller gets false at once instead of waiting for an SDK
            // event.
            _callback?.Invoke(false);
            _callback = null;
        }
    }
    
    
    

    public bool IsLoaded() {
        string memo = "YOUR_CHECK_AD_SCENE_ID";
        return TGSDK.CouldShowAd(memo);
    }
}
