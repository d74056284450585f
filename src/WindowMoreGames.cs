/*
 * Each button opens an external store page through Application.OpenURL.
 */
using UnityEngine;

public class WindowMoreGames : WindowBase
{
    public void OnWSClick()
    {
        Application.OpenURL("https://www.taptap.com/app/48917");
    }

    public void OnAWClick()
    {
        Application.OpenURL("https://www.taptap.com/app/50672");
    }
}
