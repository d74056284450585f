/*
 * Creates the persistent root objects in a fixed order and announces startup once they all exist.
 */
using cn.sharesdk.unity3d;
using UnityEngine;

/// <summary>
/// 游戏入口: 创建第一个场景里的对象(UI根节点, ShareSDK, GameManager), 然后发出EventKernelLoad
/// </summary>
public class GameStart : MonoBehaviour
{
    private void Awake()
    {
        GameObject uiRoot = Instantiate(Resources.Load<GameObject>("UI/UIRoot"));
        // Renaming drops the (Clone) suffix; HostCommands.IsOnUILayer matches the exact name
        // UIRoot.
        uiRoot.name = "UIRoot";
        DontDestroyOnLoad(uiRoot);

        GameObject shareSDK = new GameObject("ShareSDK");
        shareSDK.AddComponent<ShareSDK>();
        DontDestroyOnLoad(shareSDK);

        GameObject gameManager = new GameObject("GameManager");
        gameManager.AddComponent<GameManager>();
        DontDestroyOnLoad(gameManager);

        // Published last, after GameManager's Awake has already run inside AddComponent.
        EventAggregator.Inst.Publish(new EventKernelLoad());
    }
}
