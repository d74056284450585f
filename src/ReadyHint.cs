/*
 * Any click on this object destroys it and then runs the callback given to Init, if there is one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ReadyHint : ComponentBase, IPointerClickHandler
{
    private System.Action _callback;

    public void Init(System.Action callback)
    {
        _callback = callback;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        Destroy(gameObject);

        if (_callback == null)
        {
            return;
        }

        _callback();
    }
}
