// Stand-in for UniRx's Subject<T>: pushes each value to its current subscribers.
using System;
using System.Collections.Generic;

namespace UniRx
{
    /// <summary>
    /// Unlike UniRx's Subject, this one is not an IObserver&lt;T&gt;: it has no OnError, and its
    /// OnCompleted is internal rather than public.
    /// </summary>
    public class Subject<T> : IObservable<T>
    {
        private readonly List<IObserver<T>> _observers = new List<IObserver<T>>();
        private bool _isStopped;

        public void OnNext(T value)
        {
            if (_isStopped)
                return;
            // A copy, so an observer may subscribe or unsubscribe while the value is pushed.
            foreach (var observer in _observers.ToArray())
                observer.OnNext(value);
        }

        internal void OnCompleted()
        {
            if (_isStopped)
                return;
            _isStopped = true;
            var observers = _observers.ToArray();
            _observers.Clear();
            foreach (var observer in observers)
                observer.OnCompleted();
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (observer == null)
                throw new ArgumentNullException("observer");
            if (_isStopped)
            {
                observer.OnCompleted();
                return Disposable.Empty;
            }
            _observers.Add(observer);
            return new Subscription(this, observer);
        }

        private class Subscription : IDisposable
        {
            private Subject<T> _subject;
            private IObserver<T> _observer;

            public Subscription(Subject<T> subject, IObserver<T> observer)
            {
                _subject = subject;
                _observer = observer;
            }

            public void Dispose()
            {
                if (_subject == null)
                    return;
                _subject._observers.Remove(_observer);
                _subject = null;
                _observer = null;
            }
        }
    }
}
