/// <summary>
/// 伤害: 玩家碰到就失去生命 (DamageSystem)
/// </summary>
public class Damage : EcsComponent
{
}
