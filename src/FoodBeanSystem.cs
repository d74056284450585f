/*
 * Turns star pickups into collect events. Each FoodBean's trigger stream is watched, and the first
 * enabled player to touch one publishes OnEatStar with the star's position. The star's collider is
 * then disabled, its pickup animation plays, and the player's state machine switches to its star
 * reaction. Nothing here destroys the star object.
 */
using System;
using UnityEngine;
using UniRx;
using UniRx.Triggers;
public class FoodBeanSystem : EcsSystem
{
    public FoodBeanSystem()
    {
    }

    public override void Setup()
    {
        base.Setup();
        SingletonTemplate<EcsComponentManager>.Inst.SubscribeAdd<FoodBean>(cpt =>
        {
            var foodBean = cpt as FoodBean;
            foodBean.OnTriggerEnter2DAsObservable().Subscribe(collider =>
            {
                Player player = collider.GetComponent<Player>();
                if (player != null && player.enabled)
                {
                    OnEatStar evt = new OnEatStar();
                    evt.Position = foodBean.transform.position;
                    SingletonTemplate<EventAggregator>.Inst.Publish(evt);
                    Animator animator = foodBean.GetComponentInChildren<Animator>();
                    Collider2D collider2D = foodBean.GetComponent<Collider2D>();
                    // Disabling the collider stops the star being collected twice.
                    collider2D.enabled = false;
                    animator.Play("star_get");
                    player.FSM.Switch("emo_get_star");
                }

            });
        });
    }
}
