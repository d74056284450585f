/*
 * Base for game behaviours. Awake registers the object with the shared UpdateManager for whichever
 * of the three update interfaces it implements, and OnDestroy first releases everything collected
 * in Disposer and then unregisters. Subscribe ties a global event subscription to that same
 * Disposer, so it ends with the component.
 */
using System;
using UniRx;
using UnityEngine;

/// <summary>
/// 游戏组件基类: Awake 时向 UpdateManager 注册 IUpdate/IFixedUpdate/ILateUpdate (隐藏时照常更新), 销毁时注销并释放订阅
/// </summary>
public class ComponentBase : MonoBehaviour, IDisposableContainer
{
    private DisposableContainer _disposer = new DisposableContainer();
    public DisposableContainer Disposer => _disposer;

    protected virtual void Awake()
    {
        // Subclasses that override Awake must call base.Awake or they receive no updates.
        if (this is IUpdate) SingletonBehaviour<UpdateManager>.Inst.AddUpdate(this as IUpdate);
        if (this is IFixedUpdate) SingletonBehaviour<UpdateManager>.Inst.AddFixedUpdate(this as IFixedUpdate);
        if (this is ILateUpdate) SingletonBehaviour<UpdateManager>.Inst.AddLateUpdate(this as ILateUpdate);
    }

    protected virtual void OnDestroy()
    {
        _disposer.Dispose();
        // 退出时 UpdateManager 可能已销毁, 不再新建
        if (!SingletonBehaviour<UpdateManager>.HasInst) return;
        if (this is IUpdate) SingletonBehaviour<UpdateManager>.Inst.RemoveUpdate(this as IUpdate);
        if (this is IFixedUpdate) SingletonBehaviour<UpdateManager>.Inst.RemoveFixedUpdate(this as IFixedUpdate);
        if (this is ILateUpdate) SingletonBehaviour<UpdateManager>.Inst.RemoveLateUpdate(this as ILateUpdate);
    }

    /// <summary> 订阅全局事件, 组件销毁时取消 </summary>
    public void Subscribe<T>(Action<T> observer)
    {
        SingletonTemplate<EventAggregator>.Inst.GetEvent<T>().Subscribe(observer).DisposeWith(this);
    }
}
