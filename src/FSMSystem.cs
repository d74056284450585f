/*
 * Keeps the states by Name and tracks one current state.
 */
using System.Collections.Generic;

/// <summary>
/// 简单状态机: 按名字切换状态, 先退出当前状态再进入新状态
/// </summary>
public class FSMSystem<T>
{
    private Dictionary<string, IFSMState> _states = new Dictionary<string, IFSMState>();
    private IFSMState _current;

    public FSMSystem(IFSMState[] states)
    {
        for (int i = 0; i < states.Length; i++)
        {
            // A duplicate name replaces the earlier state.
            _states[states[i].Name] = states[i];
        }
    }

    public void Switch(string name, params object[] param)
    {
        // Exit runs even when switching to the current state, so switching to it again restarts
        // it.
        if (_current != null) _current.Exit();
        // An unknown name throws KeyNotFoundException after the old state has already exited.
        _current = _states[name];
        _current.Enter(param);
    }

    public bool IsInState(string name)
    {
        return _current != null && _current.Name == name;
    }
}

// EcsSystem.cs 引用的命名空间 (状态机类型在全局命名空间)
namespace UTools.UNet.Fsm { }
