// Stand-in for TGSDK (Together ads): a preloaded ad can show, and showing plays it to its end.
using System;
using UnityEngine;

namespace Together
{
    public class TGSDK
    {
        public static Action<string> AdRewardSuccessCallback;
        public static Action<string> AdRewardFailedCallback;
        public static Action<string> AdCloseCallback;

        private static bool _preloaded;

        public static void SetDebugModel(bool debug)
        {
        }

        public static void Initialize(string appId)
        {
            Debug.Log("TGSDK Initialize " + appId);
        }

        public static void PreloadAd()
        {
            _preloaded = true;
            Debug.Log("TGSDK PreloadAd: ads loaded");
        }

        public static bool CouldShowAd(string scene)
        {
            return _preloaded;
        }

        /// <summary>
        /// Plays the ad of the scene to its end: the reward, then the close callbacks. The next ad
        /// is loaded again at once.
        /// </summary>
        public static void ShowAd(string scene)
        {
            if (!CouldShowAd(scene))
                return;
            Debug.Log("TGSDK ShowAd " + scene);
            if (AdRewardSuccessCallback != null)
                AdRewardSuccessCallback(scene);
            if (AdCloseCallback != null)
                AdCloseCallback(scene);
        }
    }
}
