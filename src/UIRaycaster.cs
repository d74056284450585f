/*
 * Exposes a setter for the layer mask that blocks UI raycasts.
 */
using UnityEngine.UI;

public class UIRaycaster : GraphicRaycaster
{
    public void SetMask(int mask)
    {
        m_BlockingMask = mask;
    }
}
