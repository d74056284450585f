/// <summary>
/// 泡泡: 空中碰到玩家就带着它飘 (减小引力, 给一次空中补冲), 落地, 补冲或碰到伤害时破掉
/// </summary>
public class Bubble : EcsComponent
{
    public float GravityFactor = 0.2f;
    public float JumpImpulse = 300;
    public float VelocityFactor = 0.3f;
    public float BombImpulse = 300;
    public bool OnHurt;

    public Player Player { get; set; }
}
