/*
 * Wraps ShareSDK sharing. Init finds the ShareSDK component in the scene and routes its results to
 * ShareResultHandler, so Init must run before Share. Share builds webpage content from localized
 * text and the product name, hides a fixed set of platforms and shows the platform picker. The
 * outcome is reported through the stored callback.
 */
using System;
using System.Collections;
using UnityEngine;
using cn.sharesdk.unity3d;

public class ShareManager : SingletonTemplate<ShareManager>
{
    private ShareSDK _SSDK;
    
    /// <summary>
    /// Only the latest Share callback is kept; a new Share replaces any earlier pending one.
    /// </summary>
    private Action<bool> _callback;

    public void Init()
    {
        _SSDK = GameObject.FindObjectOfType<ShareSDK>();
        _SSDK.shareHandler = ShareResultHandler;
    }
    
    public void Share(Action<bool> callback, bool is3Star)
    {
        _callback = callback;
        string productName = Application.productName;
        // Text id 7004 is used for a three-star result and 7005 otherwise.
        string text = ConfigManager.Inst.GetLanguage(is3Star ? 7004 : 7005);
        string url = "https://www.taptap.com/app/YOUR_APP_ID";
        ShareContent content = new ShareContent();
        content.SetText(text);
        content.SetImageUrl("https://img.tapimg.com/market/images/YOUR_IMAGE_ID.png?imageView2/2/h/560/q/40/format/jpg/interlace/1/ignore-error/1");
        content.SetTitle(productName);
        content.SetUrl(url);
        content.SetShareType(ContentType.Webpage);
        HidePlantforms(content);
        _SSDK.ShowPlatformList(null, content, 100, 100);
    }
    
    private void ShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        // Success maps to true, and Fail and Cancel map to false. Any other state leaves the
        // callback uninvoked.
        if (state == ResponseState.Success)
        {
            _callback?.Invoke(true);
            Debug.Log("share result :");
            Debug.Log(MiniJSON.jsonEncode(result));
        }
        else if (state == ResponseState.Fail)
        {
            _callback?.Invoke(false);
            Debug.Log("fail! throwable stack = " + result["stack"] + "; error msg = " + result["msg"]);
        }
        else if (state == ResponseState.Cancel)
        {
            _callback?.Invoke(false);
            Debug.Log("cancel !");
        }
    }

    private void HidePlantforms(ShareContent content)
    {
        // Platform ids are passed as strings and hidden from the picker.
        content.SetHidePlatforms(new string[]{
            "10", "14", "24", "24", "1", "13", "50", "51", "48", "21",
            "52", "5", "35", "12", "12", "46", "34", "15", "25", "8",
            "44", "45", "44", "42", "16", "18", "54", "41", "9", "30",
            "26", "20", "6", "7", "19", "2", "17", "11", "36", "37",
            "43", "40", "38", "38", "39", "27", "53",
        });
    }
}
