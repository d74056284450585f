/*
 * Drives an Alipay purchase through the Android activity. Pay builds a "price|body|shopId" string
 * and asks the Java side for order info, which comes back through OnAlipayOrder as
 * "orderId|orderInfo". That order is uploaded to the game server; on a success reply it is
 * registered with PayOrderManager and handed back to Java to start payment. OnAlipayResult then
 * either asks PayOrderManager to verify the order or reports failure. _callback and _orderId hold
 * the one pending purchase between these steps.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using Config;

public class Alipay : SingletonBehaviour<Alipay>
{
    private const string SERVER_HOST = "http://data-us.gameserver.example";

    private System.Action<bool> _callback;
    private string _orderId;

    public void Pay(int shopId, System.Action<bool> callback = null)
    {
        _callback = callback;
        t_shop shop = SingletonTemplate<DataManager>.Inst.GetShop(shopId);
        string body = Application.productName + "-" + SingletonTemplate<ConfigManager>.Inst.GetLanguage(shop.name);
        string validateString = shop.rmb_price + "|" + body + "|" + shopId;
        AndroidJavaClass jo = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject activity = jo.GetStatic<AndroidJavaObject>("currentActivity");
        activity.Call("GetAlipayOrderInfo", validateString);
    }

    /// <summary>
    /// 生成支付宝订单
    /// </summary>
    public void OnAlipayOrder(string order)
    {
        Debug.Log("order : " + order);

        // The reply is expected to have at least two '|'-separated parts; the first is kept as the
        // order id for the later result.
        string[] results = order.Split('|');
        _orderId = results[0];
        string orderInfo = results[1];
        StartCoroutine(UploadAlipayOrderInfo(_orderId, orderInfo));
    }

    /// <summary>
    /// 支付宝支付结果处理
    /// </summary>
    public void OnAlipayResult(string result)
    {
        // A result that arrives with no pending order id is dropped without calling back.
        if(string.IsNullOrEmpty(_orderId))
        {
            return;
        }
        string[] results = result.Split('|');
        Debug.Log("pay result : " + result);
        if(results.Length == 2 && results[0].Equals("success"))
        {
            SingletonBehaviour<PayOrderManager>.Inst.CheckAlipayOrder(_orderId, _callback);
        }
        else
        {
            if (_callback != null)
            {
                _callback(false);
            }
        }
        // Both fields are cleared after every handled result, so a repeated result is stopped by
        // the check above.
        _orderId = null;
        _callback = null;
    }

    private IEnumerator UploadAlipayOrderInfo(string orderId, string orderInfo)
    {
        WWW www = new WWW(SERVER_HOST + "/gather/save_alipay_order?trade_no=" + orderId + "&raw=" + orderInfo);
        yield return www;
        // Server acceptance is judged only by the reply text containing "success"; on failure the
        // callback is dropped and nothing is reported.
        if (www.text.Contains("success"))
        {
            Debug.Log("订单保存成功 : " + www.text);
            SingletonBehaviour<PayOrderManager>.Inst.AddAlipayOrderId(orderId);

            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject unityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            unityActivity.Call("Alipay", orderInfo);
        }
        else
        {
            _callback = null;
            Debug.Log("订单保存失败 : " + www.text);
        }
    }
}
