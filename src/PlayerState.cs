/*
 * Expression state for the player's state machine: entering plays the Animator clip named the same
 * as the state, and entering emo_normal also resets the player's CurSleepTime to 0.
 */
using UnityEngine;

/// <summary>
/// 玩家表情状态: 进入时播放玩家动画里的同名片段
/// </summary>
public class PlayerState : IFSMState
{
    private string _name;
    private Player _player;
    private Animator _animator;

    public string Name => _name;

    public PlayerState(string name, Player player, Animator animator)
    {
        _name = name;
        _player = player;
        _animator = animator;
    }

    public void Enter(params object[] param)
    {
        // 回到普通表情时重新开始睡觉计时
        if (_name == "emo_normal")
        {
            _player.CurSleepTime = 0;
        }
        _animator.Play(_name);
    }

    public void Exit()
    {
    }
}
