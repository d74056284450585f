/// <summary> 由 UpdateManager 每帧调用 </summary>
public interface IUpdate
{
    void OnUpdate();
}
