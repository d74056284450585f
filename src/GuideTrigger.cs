/// <summary>
/// 引导区域: 玩家进入时点亮跳跃或摇杆的提示, 离开时熄灭 (GuideTriggerSystem)
/// </summary>
public class GuideTrigger : EcsComponent
{
    public bool IsJumpLight;
    public bool IsJoystickLight;
}
