/*
 * Lets a bubble carry a player. Setup tracks each bubble and feeds its trigger-enter events to
 * OnTrigger. An empty bubble captures an enabled player it touches. A carrying bubble hands its
 * player to another enabled bubble, or pops with knockback when it touches Damage. Each frame, a
 * carrying bubble follows its player and pops once the player lands, uses the jump boost, or the
 * bubble's OnHurt flag is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx.Triggers;
using UniRx;
public class BubbleSystem : EcsSystem, IUpdate
{
    private List<Bubble> _bubbleList = new List<Bubble>();

    public BubbleSystem()
    {
    }

    public override void Setup()
    {
        base.Setup();
        SingletonTemplate<EcsComponentManager>.Inst.SubscribeAdd<Bubble>(cpt =>
        {
            Bubble bubble = cpt as Bubble;
            _bubbleList.Add(bubble);
            bubble.OnTriggerEnter2DAsObservable().Subscribe(collider =>
            {
                OnTrigger(bubble, collider);
            }); 
        }); 
        SingletonTemplate<EcsComponentManager>.Inst.SubscribeRemove<Bubble>(cpt =>
       {
           _bubbleList.Remove(cpt as Bubble);
       });
    }


    private void OnTrigger(Bubble bubble, Collider2D collider)
    {
        Player player = collider.GetComponent<Player>();
        Damage damage = collider.GetComponent<Damage>();
        Bubble otherBubble = collider.GetComponent<Bubble>();

        // Hand-over is tested first: the old bubble pops, and its player is bound to the other
        // bubble with that bubble's settings.
        if (otherBubble != null && otherBubble.enabled && bubble.Player!=null)
        {
            Player carried = bubble.Player;
            DestroyBubble(bubble);
            SetButtle(otherBubble,carried);
            return;
        }

        if(bubble.Player == null && player != null && player.enabled)
        {
            // The achievement counts only captures by an empty bubble, not hand-overs.
            SingletonTemplate<AchievementManager>.Inst.AddValue(AchievementType.UseBubble, 1);
            SetButtle(bubble,player);
            return;
        }

        if (bubble.Player != null && damage != null)
        {
            OnHurt(bubble);
            return;
        }
    }

    private void OnHurt(Bubble bubble)
    {
        //击退玩家
        Vector2 normal = -bubble.Player.Attractor.Rgbd2D.velocity.normalized;
        bubble.Player.Attractor.Rgbd2D.AddForce(normal * bubble.BombImpulse * 0.1f * bubble.Player.Attractor.Rgbd2D.mass, ForceMode2D.Impulse);
        DestroyBubble(bubble);
    }

    private void SetButtle(Bubble bubble, Player player)
    {
        bubble.Player = player;
        // The boost is later consumed by OnJump's mid-air branch, which pops the bubble on the
        // next frame.
        player.Attractor.GravityFactor = bubble.GravityFactor;
        player.Attractor.JumpImpulse = bubble.JumpImpulse;
        // Velocity is scaled once at capture, not every frame.
        player.Attractor.Rgbd2D.velocity *= bubble.VelocityFactor;
    }
    /// <summary>
    /// Resets the player's gravity and jump boost. An empty bubble is never destroyed here, and
    /// clearing Player first stops a second explosion; a popping bubble is disabled, so it takes
    /// no player handed over.
    /// </summary>
    private void DestroyBubble(Bubble bubble)
    {
        if (bubble.Player != null)
        {
            bubble.Player.Attractor.GravityFactor = 1;
            bubble.Player.Attractor.JumpImpulse = 0;
            bubble.Player = null;
            bubble.enabled = false;
            Animator animator = bubble.GetComponentInChildren<Animator>();
            animator.Play("bubble_explode");
            bubble.StartCoroutine(OnDestroy(bubble));
        }
    }

    private IEnumerator OnDestroy(Bubble bubble)
    {
        yield return new WaitForSeconds(0.3f);
        GameObject.Destroy(bubble.gameObject);
    }
    public void OnUpdate()
    {
        var cnt = _bubbleList.Count;
        // The bubble follows its player's position each frame, so it travels with the player.
        for (int i = cnt-1; i >=0; i--)
        {
            var bubble = _bubbleList[i];
            if (bubble.Player == null)
            {
                continue;
            }
            else
            {
                bubble.transform.position = bubble.Player.transform.position;
                // Height <= 0 means the player has landed, and JumpImpulse 0 means the boost was
                // used.
                if (bubble.Player.Attractor.Height <= 0 || bubble.Player.Attractor.JumpImpulse == 0)
                {
                    DestroyBubble(bubble);
                }
                else if (bubble.OnHurt)
                {
                    OnHurt(bubble);
                }
            }
        }
    }
}
