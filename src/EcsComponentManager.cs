/*
 * Keeps a global registry of live components grouped by their exact runtime type, with per-type
 * add and remove events. Add and Remove update the list for cpt.GetType() and then push the
 * component to that type's subject, but only if SubscribeAdd or SubscribeRemove has created one.
 * GetByType and GetComponent read the same lists, so a component registered as a subclass is not
 * found by asking for its base type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx;

/// <summary>
/// 组件管理器
/// </summary>
public class EcsComponentManager : SingletonTemplate<EcsComponentManager>
{
    /// <summary> 存放所有的组件 </summary>
    private Dictionary<Type, List<EcsComponent>> _ecsComponentDict = new Dictionary<Type, List<EcsComponent>>();

    /// <summary> 不会复制添加，光作引用，调用的地方不要修改列表内容 </summary>
    private List<EcsComponent> nullList = new List<EcsComponent>(0);

    /// <summary> 任意组件的【添加】消息广播 </summary>
    public readonly Subject<EcsComponent> OnAdd = new Subject<EcsComponent>();

    /// <summary> 任意组件的【移除】消息广播 </summary>
    public readonly Subject<EcsComponent> OnRemove = new Subject<EcsComponent>();
    
    /// <summary> 指定组件类的的【添加】消息广播 </summary>
    private Dictionary<Type, Subject<EcsComponent>> _subjectAddDict = new Dictionary<Type, Subject<EcsComponent>>();
    /// <summary> 指定组件类的的【移除】消息广播 </summary>
    private Dictionary<Type, Subject<EcsComponent>> _subjectRemoveDict = new Dictionary<Type, Subject<EcsComponent>>();


    /// <summary>
    /// Creates the per-type subject on first subscription; the returned handle ends only this
    /// observer's subscription, and the subject stays in the dictionary.
    /// </summary>
    public IDisposable SubscribeAdd<T>(Action<EcsComponent> observer) where T : EcsComponent
    {
        Type type = typeof(T);
        Subject<EcsComponent> subject;
        if (_subjectAddDict.ContainsKey(type))
        {
            subject = _subjectAddDict[type];
        }
        else
        {
            subject = new Subject<EcsComponent>();
            _subjectAddDict[type] = subject;
        }

        return subject.Subscribe(observer);
    }
    
    public IDisposable SubscribeRemove<T>(Action<EcsComponent> observer)
    {
        Type type = typeof(T);
        Subject<EcsComponent> subject;
        if (_subjectRemoveDict.ContainsKey(type))
        {
            subject = _subjectRemoveDict[type];
        }
        else
        {
            subject = new Subject<EcsComponent>();
            _subjectRemoveDict[type] = subject;
        }

        return subject.Subscribe(observer);
    }
    
    /// <summary>
    /// The add event fires even when the component was already in the list, so a repeated Add
    /// notifies subscribers again without duplicating the entry.
    /// </summary>
    public void Add(EcsComponent cpt)
    {
        Type cptType = cpt.GetType();
        bool tryGet = _ecsComponentDict.TryGetValue(cptType, out var cptList);
        if (!tryGet)
        {
            cptList = new List<EcsComponent>();
            _ecsComponentDict[cptType] = cptList;
        }

        if (!cptList.Contains(cpt)) cptList.Add(cpt);

        if (_subjectAddDict.ContainsKey(cptType)) _subjectAddDict[cptType].OnNext(cpt);
    }

    /// <summary>
    /// The remove event fires whether or not the component was found in the list.
    /// </summary>
    public void Remove(EcsComponent cpt)
    {
        Type cptType = cpt.GetType();
        bool tryGet = _ecsComponentDict.TryGetValue(cptType, out var cptList);
        if (tryGet) cptList.Remove(cpt);

        if (_subjectRemoveDict.ContainsKey(cptType)) _subjectRemoveDict[cptType].OnNext(cpt);
    }
    
    /// <summary>
    /// Returns the stored list itself, so later Add and Remove calls change what the caller holds.
    /// </summary>
    public List<EcsComponent> GetByType<T>() where T : EcsComponent
    {
        Type type = typeof(T);
        if (_ecsComponentDict.ContainsKey(type))
            return _ecsComponentDict[type];
        return nullList;
    }

    /// <summary>
    /// Yields the earliest still-registered component of exactly type T, or null when none is
    /// registered.
    /// </summary>
    public T GetComponent<T>() where T : EcsComponent
    {
        Type type = typeof(T);
        if (_ecsComponentDict.ContainsKey(type) && _ecsComponentDict[type].Count > 0)
            return _ecsComponentDict[type][0] as T;
        return null;
    }
}
