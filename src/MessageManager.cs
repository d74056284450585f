/*
 * Shows localized messages through a pool of Text objects on the top UI layer. GetText reuses any
 * inactive Text and creates and registers a new one only when all are active, so a Text returns to
 * the pool once something deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MessageManager : SingletonTemplate<MessageManager>
{
    private List<Text> _msgList = new List<Text>();
    
    public void Show(int luangeId)
    {
        var text = GetText();
        text.text = ConfigManager.Inst.GetLanguage(luangeId);
        text.gameObject.SetActive(true);
    }

    private Text GetText()
    {
        for (int i = 0; i < _msgList.Count; i++)
        {
            if (!_msgList[i].gameObject.activeSelf)
            {
                return _msgList[i];
            }
        }
        Text text = GameObject.Instantiate(Resources.Load<Text>("UI/hint_text"));
        UIManager.Inst.Add(text.transform, UILayer.Top);
        _msgList.Add(text);
        return text;
    }
}
