/*
 * Keeps grounded AutoMove attractors running along their surface. Each frame, their velocity is
 * set to the tangent of their current edge times MoveSpeed. Airborne attractors, and those with no
 * attract surface, keep their own velocity.
 */
using System.Collections.Generic;
using UnityEngine;

public class AutoMoveSystem : EcsSystem, IUpdate
{
    private List<AutoMove> _autoMoveList = new List<AutoMove>();

    public AutoMoveSystem()
    {
    }

    public override void Setup()
    {
        base.Setup();
        SingletonTemplate<EcsComponentManager>.Inst.SubscribeAdd<AutoMove>(cpt =>
        {
            _autoMoveList.Add(cpt as AutoMove);
        });
        SingletonTemplate<EcsComponentManager>.Inst.SubscribeRemove<AutoMove>(cpt =>
        {
            _autoMoveList.Remove(cpt as AutoMove);
        });
    }

    public void OnUpdate()
    {
        var cnt = _autoMoveList.Count;
        for (int i = 0; i < cnt; i++)
        {
            var autoMove = _autoMoveList[i];
            if (autoMove.Attractor.Surface == null)
            {
                continue;
            }
            if (autoMove.Attractor.Height > 0)
            {
                continue;
            }
            var surface = autoMove.Attractor.Surface as AttractSurface;
            if (surface == null)
            {
                continue;
            }
            // This overwrites the velocity left by surface friction; the edge's orientation fixes
            // the direction, so the sign of MoveSpeed picks the way round.
            var tangent = surface.EdgeVtxs[(int)autoMove.Attractor.LastLocation].Tangent;
            autoMove.Attractor.Rgbd2D.velocity = tangent * autoMove.MoveSpeed;
        }
    }
}
