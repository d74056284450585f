/*
 * Collects disposables and disposes them together, in the order they were added.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 收集订阅等 IDisposable, 一起释放
/// </summary>
public class DisposableContainer : IDisposable
{
    private List<IDisposable> _list = new List<IDisposable>();

    public bool IsDisposed { get; private set; }

    public void Add(IDisposable disposable)
    {
        _list.Add(disposable);
    }

    public void Dispose()
    {
        IsDisposed = true;
        for (int i = 0; i < _list.Count; i++)
        {
            _list[i].Dispose();
        }
        // Clearing after disposal means a second Dispose call disposes nothing again and only sets
        // the flag.
        _list.Clear();
    }
}
