/*
 * Loads window prefabs by name from Resources under UI/Window, caches one instance per name, and
 * opens it on a UIManager layer. The first open instantiates the prefab, renames it, calls Init
 * once and caches it; later opens reuse it. CloseWindow and CloseAll destroy instances and drop
 * them from the cache, so the next open loads and initializes afresh, while HideAll only calls
 * OnClose and keeps them.
 */
using System.Collections.Generic;
using UnityEngine;

public class WindowManager : SingletonTemplate<WindowManager>
{
    //窗口字典
    private Dictionary<string, WindowBase> _wndDict = new Dictionary<string, WindowBase>();

    public WindowBase OpenWindow(string wndName, UILayer layer = UILayer.Popup, params object[] args)
    {
        var wnd = GetWindow(wndName);
        SingletonTemplate<UIManager>.Inst.Add(wnd.transform, layer);
        wnd.OnOpen(args);
        return wnd;
    }

    public void CloseWindow(string wndName)
    {
        if (_wndDict.ContainsKey(wndName))
        {
            GameObject.Destroy(_wndDict[wndName].gameObject);
        }
        else Debug.LogError("窗口未创建 : " + wndName);
        // Removal runs even when the name was missing, which is then a no-op.
        _wndDict.Remove(wndName);
    }

    public void CloseAll()
    {
        foreach (var item in _wndDict)
        {
            GameObject.Destroy(item.Value.gameObject);
        }
        _wndDict.Clear();
    }
    
    public void HideAll()
    {
        foreach (var item in _wndDict)
        {
            item.Value.OnClose();
        }
    }

    /// <summary>
    /// Both MessageBox overloads pass contentId, a MessageBoxType and then the callback or sureId
    /// as window arguments, in that order.
    /// </summary>
    public void MessageBox(int contentId, System.Action<bool> callback, bool isReverse = false)
    {
        OpenWindow("WindowMessageBox", UILayer.Message, contentId, 
            isReverse ? MessageBoxType.DoubleReverse : MessageBoxType.Double, callback);
    }

    public void MessageBox(int contentId, int sureId)
    {
        OpenWindow("WindowMessageBox", UILayer.Message, contentId, 
            MessageBoxType.Single, sureId);
    }

    private WindowBase GetWindow(string wndName)
    {
        WindowBase wnd;
        if (_wndDict.ContainsKey(wndName))
        {
            wnd = _wndDict[wndName];
        }
        else
        {
            wnd = LoadWindow(wndName);
            wnd.Init();
            _wndDict.Add(wndName, wnd);
        }
        return wnd;
    }

    private WindowBase LoadWindow(string wndName)
    {
        WindowBase window = GameObject.Instantiate(Resources.Load<WindowBase>("UI/Window/" + wndName));
        window.name = wndName;
        return window;
    }
}
