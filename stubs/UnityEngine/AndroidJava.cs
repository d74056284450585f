// Stand-in for Unity's Android bridge: the game's activity, answering as the Alipay/WeChat SDKs would for a user who did not pay.
using System;
using System.Collections;

namespace UnityEngine
{
    // 结果发给根上以类型命名的单例对象（"/名字"只找根对象：窗口里可能有同名的按钮）
    public class AndroidJavaObject
    {
        // 只有测试可以设为 true：支付 SDK 回报 success（订单是否已付仍由服务器判定）
        public static bool PaySucceedsForTest;

        // 用户在支付应用里停留的帧数，之后支付结果才回到游戏
        private const int PAY_FRAMES = 60;

        private readonly string _className;

        internal AndroidJavaObject(string className)
        {
            _className = className;
        }

        /// <summary>
        /// Only UnityPlayer.currentActivity gives an object; any other field gives default(T),
        /// where Unity reads the real Java static field.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            if (_className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            }
            return default(T);
        }

        /// <summary>
        /// Only three method names act here, answering through SendMessage, and any other name does
        /// nothing, where Unity would call the named Java method.
        /// </summary>
        public void Call(string methodName, params object[] args)
        {
            // InitWeChat：无事可做
            switch (methodName)
            {
                case "GetAlipayOrderInfo":
                    // 参数 "价格|商品描述|商品id"
                    string[] parts = ((string)args[0]).Split('|');
                    string orderId = DateTime.Now.ToString("yyyyMMddHHmmss") + Guid.NewGuid().ToString("N").Substring(0, 8);
                    string info = "out_trade_no=" + orderId + "&total_amount=" + parts[0] + "&subject=" + Uri.EscapeDataString(parts[1])
                        + "&passback_params=" + parts[parts.Length - 1];
                    GameObject.Find("/Alipay").SendMessage("OnAlipayOrder", orderId + "|" + Uri.EscapeDataString(info));
                    break;
                case "Alipay":
                    Answer("Alipay", "OnAlipayResult", PaySucceedsForTest ? "success|9000" : "fail|6001");
                    break;
                case "WeChatPay":
                    Answer("WeChatPay", "OnWeChatPayResult", PaySucceedsForTest ? "success|0" : "fail|-2");
                    break;
            }
        }

        private static void Answer(string objectName, string methodName, string message)
        {
            GameObject target = GameObject.Find("/" + objectName);
            target.GetComponent<MonoBehaviour>().StartCoroutine(AnswerLater(target, methodName, message));
        }

        private static IEnumerator AnswerLater(GameObject target, string methodName, string message)
        {
            for (int i = 0; i < PAY_FRAMES; i++)
            {
                yield return null;
            }
            target.SendMessage(methodName, message);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
