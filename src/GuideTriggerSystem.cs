/*
 * Subscribes to trigger enter and exit on every GuideTrigger as it is added, and turns player
 * contacts into OnGuideTrigger events that carry that trigger's light flags.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// 玩家进出引导区域时发布 OnGuideTrigger
/// </summary>
public class GuideTriggerSystem : EcsSystem
{
    public override void Setup()
    {
        base.Setup();
        SingletonTemplate<EcsComponentManager>.Inst.SubscribeAdd<GuideTrigger>(cpt =>
        {
            var guide = cpt as GuideTrigger;
            guide.OnTriggerEnter2DAsObservable().Subscribe(collider => PublishGuide(guide, collider, true));
            guide.OnTriggerExit2DAsObservable().Subscribe(collider => PublishGuide(guide, collider, false));
        });
    }

    private void PublishGuide(GuideTrigger guide, Collider2D collider, bool enterOrExit)
    {
        Player player = collider.GetComponent<Player>();
        // Colliders without a Player component publish nothing.
        if (player == null)
            return;
        OnGuideTrigger evt = new OnGuideTrigger();
        // True on enter and false on exit, so listeners can light and later dim the same hints.
        evt.EnterOrExit = enterOrExit;
        evt.IsJumpLight = guide.IsJumpLight;
        evt.IsJoystickLight = guide.IsJoystickLight;
        SingletonTemplate<EventAggregator>.Inst.Publish(evt);
    }
}
