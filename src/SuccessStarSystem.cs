/*
 * On Setup, watches 2D trigger entries on every SuccessStar component as it is added. The first
 * enabled Player to enter disables that star's collider, so no further triggers reach it, and then
 * publishes OnEatSuccessStar.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// 玩家碰到过关星星时发布 OnEatSuccessStar, 每个星星只发一次
/// </summary>
public class SuccessStarSystem : EcsSystem
{
    public override void Setup()
    {
        base.Setup();
        SingletonTemplate<EcsComponentManager>.Inst.SubscribeAdd<SuccessStar>(cpt =>
        {
            var star = cpt as SuccessStar;
            star.OnTriggerEnter2DAsObservable().Subscribe(collider =>
            {
                Player player = collider.GetComponent<Player>();
                if (player != null && player.enabled)
                {
                    star.GetComponent<Collider2D>().enabled = false;
                    SingletonTemplate<EventAggregator>.Inst.Publish(new OnEatSuccessStar());
                }
            });
        });
    }
}
