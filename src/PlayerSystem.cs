/*
 * Tracks players registered with the component manager. Each update it checks for death, applies
 * move input on attract surfaces and drives the emotion state machine from speed. In late update
 * it places the aiming arrow for Player.Main. OnJump plays a sound, hands the jump to the current
 * surface and publishes an event.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerSystem : EcsSystem, IUpdate, ILateUpdate
{
    private List<Player> _playerList = new List<Player>();

    public override void Setup()
    {
        base.Setup();
        SingletonTemplate<EcsComponentManager>.Inst.SubscribeAdd<Player>(cpt =>
        {
            Player player = cpt as Player;
            // The most recently added player becomes Main, and removing any player clears Main.
            Player.Main = player;
            _playerList.Add(player);
        });
        SingletonTemplate<EcsComponentManager>.Inst.SubscribeRemove<Player>(cpt =>
        {
            Player.Main = null;
            _playerList.Remove(cpt as Player);
        });
    }

    public void OnUpdate()
    {
        int count = _playerList.Count;
        for (int i = 0; i < count; ++i)
        {
            Player player = _playerList[i];

            // This publishes on every update for as long as the player stays dead and not
            // invincible, and skips all movement and emotion handling.
            if (player.HealthPoint <= 0 && !player.IsInvincible)
            {
                SingletonTemplate<EventAggregator>.Inst.Publish(new OnPlayerDead());
                continue;
            }

            Attractor attractor = player.Attractor;


            // Input only accelerates the player while it rests on an attract surface at height
            // zero.
            if (attractor.Surface != null && attractor.Surface.Type == SurfaceType.Attract && attractor.Height == 0)
            {
                Vector2 velocity = attractor.Rgbd2D.velocity;
                // For example, a unit direction with MoveSpeed 20 and deltaTime 0.02 adds 0.4 to
                // the velocity.
                velocity += player.Direction * player.MoveSpeed * Time.deltaTime;
                // The clamp keeps the direction. For example, (6,8) has magnitude 10, and with
                // MaxVelocity 5 it becomes (3,4).
                if (velocity.magnitude > attractor.MaxVelocity)
                    velocity = velocity.normalized * attractor.MaxVelocity;
                attractor.Rgbd2D.velocity = velocity;

                if (player.Direction != Vector2.zero)
                {
                    SingletonTemplate<EventAggregator>.Inst.Publish(new OnPlayerMove());
                }
            }


            // A speed under 0.1 counts as resting and builds up sleep time.
            float speed = attractor.Rgbd2D.velocity.magnitude;
            if (speed < 0.1f)
            {
                player.CurSleepTime += Time.deltaTime;
                // Sleep goes in stages: from normal to sleep_start after SleepStartTime, then from
                // sleep_start to sleep after SleepTime.
                if (player.CurSleepTime > player.SleepStartTime && player.FSM.IsInState("emo_normal"))
                {
                    player.FSM.Switch("emo_sleep_start");
                }
                else if (player.CurSleepTime > player.SleepTime && player.FSM.IsInState("emo_sleep_start"))
                {
                    player.FSM.Switch("emo_sleep");
                }
            }
            else
            {
                // Any movement wakes a sleeping player before the stun checks are considered.
                if (player.FSM.IsInState("emo_sleep"))
                {
                    player.FSM.Switch("emo_wake_up");
                }
                else if (speed > player.StunSpeed && player.FSM.IsInState("emo_normal"))
                {
                    // Stun can only be entered from normal, and a speed exactly equal to StunSpeed
                    // matches neither this branch nor the next.
                    player.FSM.Switch("emo_stun");
                }
                else if (speed < player.StunSpeed)
                {
                    if (player.FSM.IsInState("emo_stun") || player.FSM.IsInState("emo_sleep_start"))
                    {
                        // Dropping below StunSpeed ends a stun, and also cancels a sleep that has
                        // only just started.
                        player.FSM.Switch("emo_normal");
                    }
                }
            }
        }
    }

    public void OnJump(Attractor attractor)
    {
        SoundManager.Inst.PlaySound(28);
        attractor.Surface.OnJump(attractor);
        SingletonTemplate<EventAggregator>.Inst.Publish(new OnPlayerJump());
    }

    public void OnLateUpdate()
    {
        // Only the main player gets an arrow.
        Player player = Player.Main;
        if (player == null)
            return;
        // When grounded, the arrow is a faint white one at the larger scale.
        if (player.Attractor.Surface != null && player.Attractor.Height == 0)
        {
            player.Arrow.color = new Color(1, 1, 1, 0.415f);
            player.Arrow.transform.localScale = new Vector3(8, 10, 1);
            if (player.Attractor.Surface.Type == SurfaceType.Attract)
            {
                // With no input on an attract surface, the arrow is hidden and the method returns
                // early.
                if (player.Direction == Vector2.zero)
                {
                    player.Arrow.gameObject.SetActive(false);
                    return;
                }
                // The arrow sits 7 units from the player along the input direction.
                Vector2 dir = player.Direction * 7;
                player.Arrow.transform.position = player.transform.position.xy() + dir;
                player.Arrow.transform.up = dir;
                player.Arrow.gameObject.SetActive(true);
            }
            else if (player.Attractor.Surface.Type == SurfaceType.Vortex)
            {
                // On a vortex the arrow follows the player's up, which VortexSystem keeps pointing
                // out from the vortex centre.
                Vector2 dir = player.transform.up * 7;
                player.Arrow.transform.up = player.transform.up;
                player.Arrow.transform.position = player.transform.position.xy() + dir;
                player.Arrow.gameObject.SetActive(true);
            }
            return;
        }
        // When airborne with a pending jump impulse and a surface still set, the arrow turns into
        // a smaller red one along that surface's normal.
        if (player.Attractor.JumpImpulse != 0 && player.Attractor.Surface != null)
        {
            player.Arrow.color = new Color(1, 0, 0, 0.415f);
            player.Arrow.transform.localScale = new Vector3(4, 6, 1);
            AttractSurface attractSurface = player.Attractor.Surface as AttractSurface;
            Vector2 normal = SurfaceUtil.GetSurfaceNormal(player.Attractor.LastLocation, attractSurface.EdgeVtxs);
            // The normal is computed in the surface's local space and converted to world space
            // here.
            normal = attractSurface.transform.localToWorldMatrix.MultiplyVector(normal);
            Vector2 dir = normal * 7;
            player.Arrow.transform.up = dir;
            player.Arrow.transform.position = player.transform.position.xy() + dir;
            player.Arrow.gameObject.SetActive(true);
            return;
        }
        // In every other case the arrow is hidden.
        player.Arrow.gameObject.SetActive(false);
    }
}
