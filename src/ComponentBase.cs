using System;
using UniRx;
using UnityEngine;

/// <summary>
/// 游戏组件基类: 启用时向 UpdateManager 注册 IUpdate/IFixedUpdate/ILateUpdate, 销毁时释放订阅
/// </summary>
public class ComponentBase : MonoBehaviour, IDisposableContainer
{
    private DisposableContainer _disposer = new DisposableContainer();
    public DisposableContainer Disposer => _disposer;

    protected virtual void Awake() { }

    protected virtual void OnEnable()
    {
        if (this is IUpdate) SingletonBehaviour<UpdateManager>.Inst.AddUpdate(this as IUpdate);
        if (this is IFixedUpdate) SingletonBehaviour<UpdateManager>.Inst.AddFixedUpdate(this as IFixedUpdate);
        if (this is ILateUpdate) SingletonBehaviour<UpdateManager>.Inst.AddLateUpdate(this as ILateUpdate);
    }

    protected virtual void OnDisable()
    {
        Unregister();
    }

    protected virtual void OnDestroy()
    {
        // 子类自己的 OnDisable 会盖住基类的, 销毁时再注销一次
        Unregister();
        _disposer.Dispose();
    }

    private void Unregister()
    {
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
