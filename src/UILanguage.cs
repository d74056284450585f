/*
 * Fills a Text on the same object, or a TextMesh if there is no Text, with the localized string
 * for Id each time the object is enabled or ChangeLangugae is called.
 */
using Config;
using UnityEngine;
using UnityEngine.UI;

public class UILanguage : ComponentBase
{
    public int Id;

    [ExecuteInEditMode]
    private void OnEnable()
    {
        ChangeLangugae();
    }

    public void ChangeLangugae()
    {
        string newText = SingletonTemplate<ConfigManager>.Inst.GetLanguage(Id);
        Text text = GetComponent<Text>();        
        // If the object has both components, only the Text is set; if it has neither, the
        // looked-up string is discarded.
        if (text != null)
        {            
            text.text = newText;
        }
        else
        {
            TextMesh textMesh = GetComponent<TextMesh>();
            if(textMesh != null)
            {
                textMesh.text = newText;
            }
        }        
    }
}
