/// <summary>
/// 会移动的星球的标记, MovePlanetSystem 记下它的初始位置
/// </summary>
public class MovePlanet : EcsComponent
{
}
