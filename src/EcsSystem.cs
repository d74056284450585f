/*
 * Base for systems that register themselves for per-frame callbacks and collect event
 * subscriptions for disposal. OnLoaded adds the instance to UpdateManager for each of IUpdate,
 * IFixedUpdate and ILateUpdate it implements. Both Subscribe overloads attach their subscription
 * to the system's Disposer, so one Dispose call ends them all.
 */
using System;
using UniRx;
using UTools.UNet.Fsm;

/// <summary>
/// Ecs系统抽象, 主要通过继承 IUpdate IFixedUpdate ILateUpdate 来实现 Update循环
/// </summary>
public abstract class EcsSystem : IDisposableContainer, IEventAggregator
{
    private DisposableContainer _disposer = new DisposableContainer();
    public virtual DisposableContainer Disposer => _disposer;
    
    /// <summary> 某个entity下创建完成后初始化ECSSystem后执行的方法 </summary>
    public virtual void Setup() { }

    public virtual EventAggregator EventAggregator => SingletonTemplate<EventAggregator>.Inst;

    /// <summary> 在 EcsSystemManager 完成所有的Add后调用 </summary>
    public virtual void OnLoaded()
    {
        if (this is IUpdate) SingletonBehaviour<UpdateManager>.Inst.AddUpdate(this as IUpdate);
        if (this is IFixedUpdate) SingletonBehaviour<UpdateManager>.Inst.AddFixedUpdate(this as IFixedUpdate);
        if (this is ILateUpdate) SingletonBehaviour<UpdateManager>.Inst.AddLateUpdate(this as ILateUpdate);
    }

    public void Subscribe<EventType>(IEventAggregator aggregator, Action<EventType> observer)
    {
        // Subscribes on the given aggregator's event stream instead of the global one.
        aggregator.EventAggregator.GetEvent<EventType>().Subscribe(observer).DisposeWith(this);
    }
    
    public void Subscribe<EventType>(Action<EventType> observer)
    {
        SingletonTemplate<EventAggregator>.Inst.GetEvent<EventType>().Subscribe(observer).DisposeWith(this);
    }

    public virtual void Dispose()
    {
        _disposer.Dispose();
    }
}

public static class DisposableContainerExtensions
{
    /// <summary>
    /// Registers the disposable with the container so it is disposed along with it, and returns the
    /// same object so calls can be chained; subscribing through a system that is already disposed
    /// throws here.
    /// </summary>
    public static IDisposable DisposeWith(this IDisposable disposable, IDisposableContainer container)
    {
        if (container.Disposer.IsDisposed)
            throw new Exception($"DisposeWith on {container.GetType().Name} object is already disposed");
        container.Disposer.Add(disposable);
        return disposable;
    }
}
