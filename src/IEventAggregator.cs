/// <summary> 提供事件中心 </summary>
public interface IEventAggregator
{
    EventAggregator EventAggregator { get; }
}
