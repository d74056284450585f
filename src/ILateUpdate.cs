/// <summary> 由 UpdateManager 在每帧最后调用 </summary>
public interface ILateUpdate
{
    void OnLateUpdate();
}
