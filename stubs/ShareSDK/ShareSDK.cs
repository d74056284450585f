// Stand-in for ShareSDK's ShareSDK component: logs the shared content and reports success to shareHandler.
using System.Collections;
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public class ShareSDK : MonoBehaviour
    {
        public delegate void EventHandler(int reqID, ResponseState state, PlatformType type, Hashtable data);

        public EventHandler shareHandler;

        private int _reqID;

        /// <summary>
        /// Shows the share menu; the user picks WeChat and the share succeeds.
        /// </summary>
        public int ShowPlatformList(PlatformType[] platforms, ShareContent content, int x, int y)
        {
            _reqID++;
            Debug.Log("ShareSDK share " + MiniJSON.jsonEncode(content.GetShareParams()));
            if (shareHandler != null)
                shareHandler(_reqID, ResponseState.Success, PlatformType.WeChat, new Hashtable());
            return _reqID;
        }
    }
}
