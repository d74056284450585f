/*
 * Watches every Damage component as it is added and, when a collider carrying an enabled Player
 * enters its trigger, sets that player's HealthPoint to 0.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// 玩家碰到伤害时生命归零, PlayerSystem 随后发布 OnPlayerDead (无敌时不发)
/// </summary>
public class DamageSystem : EcsSystem
{
    public override void Setup()
    {
        base.Setup();
        SingletonTemplate<EcsComponentManager>.Inst.SubscribeAdd<Damage>(cpt =>
        {
            var damage = cpt as Damage;
            damage.OnTriggerEnter2DAsObservable().Subscribe(collider =>
            {
                Player player = collider.GetComponent<Player>();
                // Non-player colliders and disabled players are ignored.
                if (player != null && player.enabled)
                {
                    player.HealthPoint = 0;
                }
            });
        });
    }
}
