using UnityEngine.UI;

/// <summary>
/// 摇杆: 拖动 Back 控制当前玩家的方向, Icon 跟着手指, 最远 Radius
/// </summary>
public class Joystick : EcsComponent
{
    public Image Back;
    public Image Icon;
    public float Radius = 100;

    public Player Player => Player.Main;
}
