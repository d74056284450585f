// Stand-in for UniRx's Subscribe(Action<T>) extension and its Disposable helper.
using System;

namespace UniRx
{
    public static class ObservableExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext));
        }
    }

    /// <summary>
    /// Internal here, while UniRx's Disposable class is public.
    /// </summary>
    internal static class Disposable
    {
        public static readonly IDisposable Empty = new EmptyDisposable();

        private class EmptyDisposable : IDisposable
        {
            public void Dispose()
            {
            }
        }
    }

    internal class AnonymousObserver<T> : IObserver<T>
    {
        private readonly Action<T> _onNext;

        public AnonymousObserver(Action<T> onNext)
        {
            _onNext = onNext;
        }

        public void OnNext(T value)
        {
            _onNext(value);
        }

        // Like UniRx's Subscribe(onNext), an error nobody handles is thrown.
        public void OnError(Exception error)
        {
            throw error;
        }

        public void OnCompleted()
        {
        }
    }
}
