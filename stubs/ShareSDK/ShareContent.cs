// Stand-in for ShareSDK's ShareContent: the parameters of one share.
using System.Collections;

namespace cn.sharesdk.unity3d
{
    public class ShareContent
    {
        private Hashtable _shareParams = new Hashtable();

        public void SetText(string text)
        {
            _shareParams["text"] = text;
        }

        public void SetImageUrl(string imageUrl)
        {
            _shareParams["imageUrl"] = imageUrl;
        }

        public void SetTitle(string title)
        {
            _shareParams["title"] = title;
        }

        public void SetUrl(string url)
        {
            _shareParams["url"] = url;
        }

        public void SetShareType(ContentType type)
        {
            _shareParams["type"] = type.ToString();
        }

        public void SetHidePlatforms(string[] platforms)
        {
            _shareParams["hidePlatforms"] = platforms;
        }

        internal Hashtable GetShareParams()
        {
            return _shareParams;
        }
    }
}
