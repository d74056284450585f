/*
 * Sets draw order once at Start. For UI it makes sure this object has a Canvas and gives it
 * override sorting at the given order; otherwise it assigns the order to every Renderer on this
 * object and its children.
 */
using UnityEngine;

public class UIDepth : MonoBehaviour
{
    public int order;
    public bool isUI = true;

    // Use this for initialization
    private void Start()
    {
        if (isUI)
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null)
            {
                canvas = gameObject.AddComponent<Canvas>();
            }
            // Without overrideSorting, a nested Canvas keeps its parent's draw order and its own
            // sortingOrder has no effect.
            canvas.overrideSorting = true;
            canvas.sortingOrder = order;
        }
        else
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            for(int i = 0, size = renderers.Length; i < size; i++)
            {
                renderers[i].sortingOrder = order;
            }
        }
    }
}
