/// <summary> 持有一个 DisposableContainer, 供 DisposeWith 使用 </summary>
public interface IDisposableContainer
{
    DisposableContainer Disposer { get; }
}
