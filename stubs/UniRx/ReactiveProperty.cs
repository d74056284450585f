// Stand-in for UniRx's ReactiveProperty<T>: a value that tells its subscribers when it changes.
using System;
using System.Collections.Generic;

namespace UniRx
{
    public class ReactiveProperty<T> : IObservable<T>
    {
        private T _value;
        private readonly Subject<T> _subject = new Subject<T>();

        public T Value
        {
            get { return _value; }
            set
            {
                if (EqualityComparer<T>.Default.Equals(_value, value))
                    return;
                _value = value;
                _subject.OnNext(value);
            }
        }

        /// <summary>
        /// A new subscriber gets the current value at once, then each change.
        /// </summary>
        public IDisposable Subscribe(IObserver<T> observer)
        {
            observer.OnNext(_value);
            return _subject.Subscribe(observer);
        }

        public override string ToString()
        {
            return _value == null ? "(null)" : _value.ToString();
        }
    }
}
