/// <summary> 状态机的一个状态 </summary>
public interface IFSMState
{
    string Name { get; }
    void Enter(params object[] param);
    void Exit();
}
