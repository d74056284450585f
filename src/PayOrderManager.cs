/*
 * Keeps pending Alipay and WeChat order ids with the time each was recorded, persists them through
 * FileUtil and asks a backend whether each was paid. Init loads the saved orders and calls
 * CheckAllOrder, which drops orders older than three days and starts a query coroutine for each
 * remaining one. A paid order either goes to the caller's callback or grants the item named in the
 * reply, and is then forgotten. An unpaid one stays stored for the next check.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Config;

/// <summary>
/// 支付宝与微信订单存储器
/// </summary>
[Serializable]
public class OrderData
{
    /// <summary>
    /// Values are whole seconds since 1970, taken from the local DateTime.Now.
    /// </summary>
    public Dictionary<string, long> AlipayOrderIdDict = new Dictionary<string, long>();
    public Dictionary<string, long> WeChatOrderIdDict = new Dictionary<string, long>();
}


public class PayOrderManager : SingletonBehaviour<PayOrderManager>
{
    OrderData _data;

    public void Init()
    {
        _data = FileUtil.Load<OrderData>(GameSetting.ORDER_DATA_PATH);
        CheckAllOrder();
    }
    
    /// <summary>
    /// 添加支付宝订单id
    /// </summary>
    /// <param name="orderId"></param>
    public void AddAlipayOrderId(string orderId)
    {
        // A duplicate id is logged and ignored, which keeps its original timestamp.
        if (_data.AlipayOrderIdDict.ContainsKey(orderId))
        {
            Debug.LogError("重复添加订单 : " + orderId);
            return;
        }
        
        TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        _data.AlipayOrderIdDict.Add(orderId, Convert.ToInt64(ts.TotalSeconds));
        Save();
    }

    /// <summary>
    /// 添加微信订单id
    /// </summary>
    /// <param name="orderId"></param>
    public void AddWeChatOrderId(string orderId)
    {
        if (_data.WeChatOrderIdDict.ContainsKey(orderId))
        {
            Debug.LogError("重复添加订单 : " + orderId);
            return;
        }
        
        TimeSpan ts = DateTime.Now - new DateTime(1970, 1, 1, 0, 0, 0, 0);
        _data.WeChatOrderIdDict.Add(orderId, Convert.ToInt64(ts.TotalSeconds));
        Save();
    }

    /// <summary>
    /// 清除过期的订单id
    /// </summary>
    public void CheckAllOrder()
    {
        TimeSpan ts = DateTime.Now - new DateTime(1970,1,1, 0, 0, 0, 0);
        long curTick = Convert.ToInt64(ts.TotalSeconds);
        List<string> castOrderIdList = new List<string>();
        // 支付宝
        foreach (var kv in _data.AlipayOrderIdDict)
        {
            //超过3天的订单
            if (curTick - kv.Value > 259200)
            {
                // Keys are collected and removed after the loop because a Dictionary cannot change
                // while it is enumerated. The query coroutines remove entries only after their
                // first yield, so they do not touch it during the loop.
                castOrderIdList.Add(kv.Key);
                continue;
            }
            //没超过3天的订单
            StartCoroutine(DemandAlipayOrder(kv.Key));
        }
        for (int i = 0; i < castOrderIdList.Count; i++)
        {
            _data.AlipayOrderIdDict.Remove(castOrderIdList[i]);
        }
        castOrderIdList.Clear();
        
        // 微信
        foreach (var kv in _data.WeChatOrderIdDict)
        {
            //超过3天的订单
            if (curTick - kv.Value > 259200)
            {
                castOrderIdList.Add(kv.Key);
                continue;
            }
            //没超过3天的订单
            StartCoroutine(DemandWeChatOrder(kv.Key));
        }
        for (int i = 0; i < castOrderIdList.Count; i++)
        {
            _data.WeChatOrderIdDict.Remove(castOrderIdList[i]);
        }
        Save();
    }

    public void CheckAlipayOrder(string orderId, Action<bool> callback)
    {
        StartCoroutine(DemandAlipayOrder(orderId, callback));
    }
    
    public void CheckWeChatOrder(string orderId, Action<bool> callback)
    {
        StartCoroutine(DemandWeChatOrder(orderId, callback));
    }

    private IEnumerator DemandAlipayOrder(string orderId, Action<bool> callback = null)
    {
        // Ids that were never recorded end the query at once, so a callback passed for an unknown
        // order is never invoked.
        if (!_data.AlipayOrderIdDict.ContainsKey(orderId))
        {
            yield break;
        }
        WWW www = new WWW("https://data-us.game-backend.example/gather/check_alipay_order?trade_no=" + orderId);
        yield return www;
        var hashTable = MiniJSON.jsonDecode(www.text) as Hashtable;
        // Only a decoded object whose status equals success counts as paid. An unparsable reply or
        // any other status goes to the else branch and leaves the order stored.
        if (hashTable != null && Equals(hashTable["status"], "success"))
        {
            // With a callback, the caller handles the reward and nothing is granted here. Without
            // one, as from CheckAllOrder, the item id is parsed from the reply.
            if (callback != null)
            {
                callback(true);
            }
            // 不知道为什么回报和公布的文档不一样 信息放在了passback_params里面
            else if (int.TryParse((string)hashTable["passback_params"], out int propId))
            {
                ShopManager.Inst.AddProp(propId);
            }
            Debug.Log("订单已支付 : " + orderId + "   " + www.text);
            // The order may already be removed if two queries for it ran at once, so removal is
            // checked first.
            if (_data.AlipayOrderIdDict.ContainsKey(orderId))
            {
                _data.AlipayOrderIdDict.Remove(orderId);
                Save();
            }
        }
        else
        {
            callback?.Invoke(false);
            Debug.Log("订单未付款 : " + orderId + "   " + www.text);
        }
    }

    private IEnumerator DemandWeChatOrder(string orderId, Action<bool> callback = null)
    {
        if (!_data.WeChatOrderIdDict.ContainsKey(orderId))
        {
            yield break;
        }
        WWW www = new WWW("https://data-us.game-backend.example/gather/check_weixin_order?trade_no=" + orderId);
        yield return www;
        var hashTable = MiniJSON.jsonDecode(www.text) as Hashtable;
        if (hashTable != null && Equals(hashTable["status"], "success"))
        {
            if (callback != null)
            {
                callback(true);
            }
            else if(int.TryParse((string)hashTable["attach"], out int propId))
            {
                ShopManager.Inst.AddProp(propId);
            }
            Debug.Log("订单已支付 : " + orderId + "   " + www.text);
            
            if (_data.WeChatOrderIdDict.ContainsKey(orderId))
            {
                _data.WeChatOrderIdDict.Remove(orderId);
                Save();
            }
        }
        else
        {
            callback?.Invoke(false);
            Debug.Log("订单未付款 : " + orderId + "   " + www.text);
        }
    }

    private void Save()
    {
        FileUtil.Save(GameSetting.ORDER_DATA_PATH, _data);
    }
}
