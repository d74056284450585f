/// <summary>
/// 星星: 玩家碰到就吃掉 (FoodBeanSystem), star_get 动画播完后隐藏
/// </summary>
public class FoodBean : EcsComponent
{
    /// <summary> 动画事件: star_get 播完 </summary>
    void OnStarGetEnd()
    {
        gameObject.SetActive(false);
    }
}
