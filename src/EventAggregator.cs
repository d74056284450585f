/*
 * Maps each event type to one lazily created UniRx Subject shared by all subscribers.
 */
using System;
using System.Collections.Generic;
using UniRx;

/// <summary>
/// 事件中心, 每种事件类型一个 Subject
/// </summary>
public class EventAggregator : SingletonTemplate<EventAggregator>
{
    private Dictionary<Type, object> _subjects = new Dictionary<Type, object>();

    public IObservable<T> GetEvent<T>()
    {
        object subject;
        // The first GetEvent for a type creates its subject; later calls return the same one.
        if (!_subjects.TryGetValue(typeof(T), out subject))
        {
            subject = new Subject<T>();
            _subjects[typeof(T)] = subject;
        }
        return (Subject<T>)subject;
    }

    public void Publish<T>(T evt)
    {
        object subject;
        // If GetEvent has never been called for this type, the event is dropped.
        if (_subjects.TryGetValue(typeof(T), out subject))
        {
            ((Subject<T>)subject).OnNext(evt);
        }
    }
}
