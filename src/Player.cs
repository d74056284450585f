/*
 * Player state for the ECS systems: tuning fields, the joystick Direction, a sleep timer and an
 * expression state machine. Awake caches the Attractor and builds one PlayerState per animation
 * name, all sharing this player and its Animator, then starts in emo_normal.
 */
using UnityEngine;

/// <summary>
/// 玩家: 摇杆方向, 生命, 无敌, 睡觉计时和表情状态机 (每个状态播放同名动画)
/// </summary>
public class Player : EcsComponent
{
    public static Player Main;

    public int HealthPoint = 1;
    public bool IsInvincible;
    public float MoveSpeed = 120;
    public float SleepStartTime = 5;
    public float SleepTime = 8;
    public float StunSpeed = 30;
    public SpriteRenderer Arrow;
    public GameObject InvincibleInEffect;
    public GameObject InvincibleEffect;

    public Vector2 Direction { get; set; }
    public float CurSleepTime { get; set; }

    public Attractor Attractor { get; private set; }
    public FSMSystem<Player> FSM { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Attractor = GetComponent<Attractor>();
        Animator animator = GetComponent<Animator>();
        // These names are the only ones FSM.Switch accepts for this player.
        IFSMState[] states =
        {
            new PlayerState("Die", this, animator),
            new PlayerState("emo_normal", this, animator),
            new PlayerState("emo_sleep_start", this, animator),
            new PlayerState("emo_sleep", this, animator),
            new PlayerState("emo_wake_up", this, animator),
            new PlayerState("emo_stun", this, animator),
            new PlayerState("emo_get_star", this, animator),
            new PlayerState("emo_complete", this, animator),
        };
        FSM = new FSMSystem<Player>(states);
        // With no current state yet, only Enter runs here.
        FSM.Switch("emo_normal");
    }

    /// <summary> 动画事件: 醒来, 吃星星的表情播完后回到普通表情 </summary>
    void OnEmoEnd()
    {
        FSM.Switch("emo_normal");
    }
}
