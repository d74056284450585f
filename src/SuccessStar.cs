/// <summary>
/// 过关星星: 玩家碰到就过关 (SuccessStarSystem)
/// </summary>
public class SuccessStar : EcsComponent
{
}
