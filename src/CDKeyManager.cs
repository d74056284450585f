/*
 * Redeems a gift code by sending it as an escaped query parameter to a remote service in a
 * coroutine, then parsing the JSON reply with MiniJSON. A reply that contains an error key shows a
 * message box and stops. Otherwise, each entry in items that has a string item_id and a numeric
 * amount grants that prop amount times through ShopManager, and a window opens for each unit.
 * Malformed entries are logged and skipped without stopping the rest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CDKeyManager : SingletonBehaviour<CDKeyManager>
{
    public void Request(string key) {
        // A null key becomes an empty string, and escaping keeps characters such as & or spaces
        // from breaking the query.
        string url = string.Format("http://data-us.giftcode.example/gather/use_common_gift_code?id={0}", System.Uri.EscapeDataString(key ?? string.Empty));
        StartCoroutine(OnRequest(url));
    }

    IEnumerator OnRequest(string url) {
        Debug.Log("cdkey url :" + url);
        WWW www = new WWW(url);
        yield return www;
        if (www.error != null) {
            Debug.LogError(www.error);
            yield return null;
        }

        Hashtable hashtable = MiniJSON.jsonDecode(www.text) as Hashtable;
        if (hashtable != null) {
            if (hashtable.ContainsKey("error")) {
                WindowManager.Inst.MessageBox(8018, 3021);
                yield break;
            }

            ArrayList items = hashtable["items"] as ArrayList;
            if (items != null) {
                for (int i = 0; i < items.Count; i++) {
                    var item = items[i] as Hashtable;
                    if (item.ContainsKey("item_id") && item.ContainsKey("amount")) {
                        var paramId = item["item_id"];
                        var paramAmount = item["amount"];
                        // Only a string item_id and a double amount are accepted; e.g.
                        // {"item_id":"5","amount":2} adds prop 5 twice.
                        if (!(paramId is string) || !(paramAmount is double)) {
                            Debug.LogError(string.Format("params type is error   paramId type ：{0}  paramAmount type : {1}",paramId.GetType(), paramAmount.GetType()));
                            continue;
                        }

                        bool result = int.TryParse(paramId as string, out var n);
                        if (result) {
                            var amount = (int)(double) paramAmount;
                            for (int j = 0; j < amount; j++) {
                                ShopManager.Inst.AddProp(n);
                                WindowManager.Inst.OpenWindow("WindowItemGet", UILayer.Message, n);
                            }
                        }
                        else {
                            Debug.LogError("params item_id is error "  + paramId);
                        }
                    }
                    else {
                        Debug.LogError("params is error " + www.text);
                    }
                }
            }
        }
    }
}
