/*
 * Runs a WeChat Pay purchase. Pay converts the shop price to an integer amount (price × 100) and
 * starts GenerateOrder, which signs a unified-order request and posts it as XML to WeChat's API.
 * On a SUCCESS reply the order is uploaded to the game server and registered with PayOrderManager.
 * CallWXAPI then signs the fields the client needs and passes them to the Android activity to open
 * payment. OnWeChatPayResult receives the outcome and either asks PayOrderManager to verify the
 * order or reports failure. _callback and _orderId carry the single pending purchase across these
 * asynchronous steps, so a new Pay replaces the callback of any earlier one.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class WeChatPay : SingletonBehaviour<WeChatPay>
{
    private const string APPID = "YOUR_WECHAT_APP_ID";
    private const string MCHID = "YOUR_MCH_ID";
    private const string PRIVATE_KEY = "YOUR_API_KEY";
    private const string SERVER_HOST = "http://data-us.gameserver.example";

    private System.Action<bool> _callback;
    private string _orderId;

    public void Init()
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject unityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        unityActivity.Call("InitWeChat");        
    }

    public void Pay(int shopId, System.Action<bool> callback)
    {
        _callback = callback;

        t_shop shop = SingletonTemplate<DataManager>.Inst.GetShop(shopId);
        float price;
        // If the price cannot be parsed, TryParse leaves it at 0, so no order starts and the
        // callback is never called; a price of "6" becomes 600, which is sent as total_fee.
        float.TryParse(shop.rmb_price, out price);
        price *= 100;

        if (price > 0)
        {
            StartCoroutine(GenerateOrder((int)price, SingletonTemplate<ConfigManager>.Inst.GetLanguage(shop.name), shopId));
        }
    }

    /// <summary>
    /// 生成微信端订单
    /// </summary>
    private IEnumerator GenerateOrder(int price, string name, int shopId)
    {
        string attach = shopId.ToString();
        string body = Application.productName + "-" + name;
        // The nonce is 31 characters drawn from digits and lowercase letters.
        string nonce_str = GetRandomString(31, true, true, false, false, string.Empty);
        string out_trade_no = Util.GetGUID();
        string spbill_create_ip = GetIP();
        string notify_url = SERVER_HOST + "/gather/weixin_notify";
        int total_fee = price;
        // The parameters are listed in ascending key order, then the key is appended and the
        // result is MD5-hashed and uppercased; the XML body must carry the same values or the
        // signature will not match.
        string stringA = string.Format("appid={0}&attach={1}&body={2}&mch_id={3}&nonce_str={4}&notify_url={5}&out_trade_no={6}&spbill_create_ip={7}&total_fee={8}&trade_type={9}",
            APPID, attach, body, MCHID, nonce_str, notify_url, out_trade_no, spbill_create_ip, total_fee, "APP");
        string stringSignTemp = stringA + "&key=" + PRIVATE_KEY;
        string sign = SecurityUtil.MD5Encrypt(stringSignTemp, System.Text.Encoding.UTF8).ToUpper();
        string data = "<xml>" + string.Format("<appid>{0}</appid>", APPID) + "\n"
            + string.Format("<attach>{0}</attach>", attach) + "\n"
            + string.Format("<body>{0}</body>", body) + "\n"
            + string.Format("<mch_id>{0}</mch_id>", MCHID) + "\n"
            + string.Format("<nonce_str>{0}</nonce_str>", nonce_str) + "\n"
            + string.Format("<notify_url>{0}</notify_url>", notify_url) + "\n"
            + string.Format("<out_trade_no>{0}</out_trade_no>", out_trade_no) + "\n"
            + string.Format("<spbill_create_ip>{0}</spbill_create_ip>", spbill_create_ip) + "\n"
            + string.Format("<total_fee>{0}</total_fee>", total_fee) + "\n"
            + string.Format("<sign>{0}</sign>", sign) + "\n<trade_type>APP</trade_type>\n</xml>";
        WWW www = new WWW("https://api.mch.weixin.qq.com/pay/unifiedorder", Encoding.GetEncoding("UTF-8").GetBytes(data));

        yield return www;

        XmlDocument xmlDoc = new XmlDocument();
        // With a null XmlResolver, the parser does not fetch external resources referenced in the
        // response.
        xmlDoc.XmlResolver = null;
        xmlDoc.LoadXml(www.text);
        XmlNode node = xmlDoc.SelectSingleNode("xml");
        bool isError = true;
        if (node != null)
        {
            XmlNode node1 = node.SelectSingleNode("return_code");
            XmlNode node2 = node.SelectSingleNode("result_code");
            if (node1 != null && node2 != null)
            {
                string code1 = node1.InnerText;
                string code2 = node2.InnerText;
                // Both the return code and the result code must be SUCCESS; anything else,
                // including a missing node, only logs an error and never calls back.
                if (code1.Equals("SUCCESS") && code2.Equals("SUCCESS"))
                {                    
                    _orderId = out_trade_no;
                    // The reply's xml node is passed on because CallWXAPI reads the nonce and
                    // prepay_id from it.
                    StartCoroutine(UploadWeChatOrderInfo(_orderId, data, node));
                    isError = false;
                }
            }
        }

        if (isError)
        {            
            Debug.LogError("微信订单错误 : " + www.text);
        }
    }

    private IEnumerator UploadWeChatOrderInfo(string orderId, string orderInfo, XmlNode node)
    {
        WWW www = new WWW(SERVER_HOST + "/gather/save_weixin_order?trade_no=" + orderId + "&raw=" + orderInfo);
        yield return www;
        // As with Alipay, acceptance means the reply contains "success"; on failure only the
        // callback is dropped, so no result is ever reported.
        if (www.text.Contains("success"))
        {
            Debug.Log("订单保存成功 : " + www.text);
            SingletonBehaviour<PayOrderManager>.Inst.AddWeChatOrderId(orderId);
            CallWXAPI(node);
        }
        else
        {
            _callback = null;
            Debug.Log("订单保存失败 : " + www.text);
        }
    }

    /// <summary>
    /// 调取微信API_open SDK接口
    /// </summary>
    private void CallWXAPI(XmlNode xml)
    {
        string onceStr = xml.SelectSingleNode("nonce_str").InnerText;
        string prepayid = xml.SelectSingleNode("prepay_id").InnerText;

        // The timestamp is a whole number of seconds since the Unix epoch, computed from
        // DateTime.Now.
        TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        var timestep = Convert.ToInt64(ts.TotalSeconds).ToString();
        // This second signature uses the fixed package value "Sign=WXPay", again with keys in
        // order and the key appended.
        string stringA = string.Format("appid={0}&noncestr={1}&package={2}&partnerid={3}&prepayid={4}&timestamp={5}",
            APPID, onceStr, "Sign=WXPay", MCHID, prepayid, timestep);
        string stringSignTemp = stringA + "&key=" + PRIVATE_KEY;
        string appsign = SecurityUtil.MD5Encrypt(stringSignTemp, System.Text.Encoding.UTF8).ToUpper();

        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject unityActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");


        const string SPLIT = "|";
        // The Java side receives the prepay id, nonce, timestamp and signature joined by '|' in
        // that order.
        unityActivity.Call("WeChatPay", prepayid + SPLIT + onceStr + SPLIT + timestep + SPLIT + appsign);
    }    

    public void OnWeChatPayResult(string result)
    {
        if (string.IsNullOrEmpty(_orderId))
        {
            return;
        }
        string[] results = result.Split('|');
        Debug.Log("pay result : " + result);

        // Success needs exactly two '|'-separated parts with "success" first; verification and the
        // final callback are then left to PayOrderManager.
        if (results.Length == 2 && results[0].Equals("success"))
        {
            SingletonBehaviour<PayOrderManager>.Inst.CheckWeChatOrder(_orderId, _callback);
        }
        else
        {
            if (_callback != null)
            {
                _callback(false);
            }
        }
        _orderId = null;
        _callback = null;
    }

    private string GetRandomString(int length, bool useNum, bool useLow, bool useUpp, bool useSpe, string custom)
    {
        byte[] b = new byte[4];
        new System.Security.Cryptography.RNGCryptoServiceProvider().GetBytes(b);
        // Each call seeds a new Random from four cryptographically random bytes, then draws
        // characters uniformly from custom plus the selected character sets.
        System.Random r = new System.Random(BitConverter.ToInt32(b, 0));
        string s = null, str = custom;
        if (useNum == true) { str += "0123456789"; }
        if (useLow == true) { str += "abcdefghijklmnopqrstuvwxyz"; }
        if (useUpp == true) { str += "ABCDEFGHIJKLMNOPQRSTUVWXYZ"; }
        if (useSpe == true) { str += "!\"#$%&'()*+,-./:;<=>?@[\\]^_`{|}~"; }
        for (int i = 0; i < length; i++)
        {
            s += str.Substring(r.Next(0, str.Length), 1);
        }
        return s;
    }

    private string GetOrderId()
    {
        // Fourteen timestamp digits plus 17 random characters make a 31-character id.
        return DateTime.Now.ToString("yyyyMMddHHmmss") + GetRandomString(17, true, true, true, false, string.Empty);
    }

    private string GetIP()
    {
        string hostName = System.Net.Dns.GetHostName();
        System.Net.IPAddress[] ipv4 = System.Net.Dns.GetHostAddresses(hostName);
        foreach (var ip in ipv4)
        {
            // Returns the first IPv4 address of this host, or an empty string if it has none.
            if(ip.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
            {
                return ip.ToString();
            }
        }
        return string.Empty;
    }
}
