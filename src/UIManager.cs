/*
 * Parents UI transforms under the UIRoot child named after their UILayer, and takes the UI camera
 * from UIRoot's UICamera child. UIRoot is found by name and cached until Unity reports it
 * destroyed.
 */
using UnityEngine;

/// <summary>
/// UI根节点(UIRoot): 每个UILayer一个同名父节点, UICamera渲染UI
/// </summary>
public class UIManager : SingletonTemplate<UIManager>
{
    private Transform _root;

    public Camera UICamera
    {
        get { return Root.Find("UICamera").GetComponent<Camera>(); }
    }

    public void Add(Transform trans, UILayer layer)
    {
        // Passing false keeps the element's local position and scale instead of its world
        // placement.
        trans.SetParent(Root.Find(layer.ToString()), false);
    }

    private Transform Root
    {
        get
        {
            // UIRoot由GameStart创建, 重新开始游戏后重新查找
            if (_root == null)
            {
                _root = GameObject.Find("UIRoot").transform;
            }
            return _root;
        }
    }
}
