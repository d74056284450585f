/*
 * Gives each MonoBehaviour type one static instance. Inst returns the cached instance, otherwise
 * finds one in the scene, otherwise creates a GameObject named after the type, adds the component
 * and keeps it across scene loads. Every Awake overwrites the cache with itself.
 */
using UnityEngine;

/// <summary>
/// MonoBehaviour 单例, 找不到时创建以类型命名的物体, 切换关卡不销毁
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _inst;

    public static T Inst
    {
        get
        {
            if (_inst == null)
            {
                _inst = FindObjectOfType<T>();
                if (_inst == null)
                {
                    var go = new GameObject(typeof(T).Name);
                    _inst = go.AddComponent<T>();
                    DontDestroyOnLoad(go);
                }
            }
            return _inst;
        }
    }

    /// <summary> 已有实例 (不创建) </summary>
    public static bool HasInst => _inst != null;

    protected virtual void Awake()
    {
        _inst = this as T;
    }
}
