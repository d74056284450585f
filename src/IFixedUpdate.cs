/// <summary> 由 UpdateManager 每个物理帧调用 </summary>
public interface IFixedUpdate
{
    void OnFixedUpdate();
}
