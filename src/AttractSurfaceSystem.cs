/*
 * Keeps attractors glued to closed surface outlines, or falling back toward them. Setup gathers
 * attractors and surfaces through component add and remove subscriptions, and points each
 * surface's jump callback at OnJump. Each frame, OnUpdate checks every surface against every
 * attractor and moves an attractor to a surface it sits lower above. Each fixed step, an attractor
 * on an attract surface either slides along the edge (Height 0) or is pulled by surface gravity
 * until it lands (Height above 0). A place on a surface is a float: its integer part is an edge
 * index and its fraction is the progress along that edge; the shadow, flower counter and fly timer
 * are shared by all attractors.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AttractSurfaceSystem : EcsSystem, IUpdate, IFixedUpdate
{
    /// <summary>
    /// Tolerance for treating the tangential offset as zero and for the edge-boundary tests in
    /// UpdateAttraction.
    /// </summary>
    private const float PRECISION = 0.0000001f;
    /// <summary>
    /// Surface-local distance the player must slide between two flowers.
    /// </summary>
    private const float FLOWER_INTERVAL = 3f;
    private const float SHADOW_OFFSET = 0.5f;
    private const float SHADOW_MAX_SCALE = 20f;
    private const float FLY_TIME = 4f;
    /// <summary>
    /// Distance accumulated since the last flower; only the player adds to it, though the field is
    /// shared.
    /// </summary>
    private float _curFlowerInterval;
    /// <summary>
    /// Created lazily by GetShadow; a single shadow serves every attractor.
    /// </summary>
    private Transform _shadowSprite;
    private List<Attractor> _attractorList = new List<Attractor>();
    private List<AttractSurface> _surfaceList = new List<AttractSurface>();
    /// <summary>
    /// Airborne timer: it counts up only while non-negative, is reset to 0 on landing, and is
    /// parked at -1 once it reaches FLY_TIME.
    /// </summary>
    private float _curFlyTime;

    public AttractSurfaceSystem()
    {
    }

    public override void Setup()
    {
        base.Setup();
        SingletonTemplate<EcsComponentManager>.Inst.SubscribeAdd<Attractor>(cpt =>
        {
            _attractorList.Add(cpt as Attractor);
        });
        SingletonTemplate<EcsComponentManager>.Inst.SubscribeRemove<Attractor>(cpt =>
        {
            _attractorList.Remove(cpt as Attractor);
        });
        SingletonTemplate<EcsComponentManager>.Inst.SubscribeAdd<AttractSurface>(cpt =>
        {
            var surface = cpt as AttractSurface;
            // Assigning, not adding, replaces any earlier jump handler on the surface.
            surface.OnJump = OnJump;
            _surfaceList.Add(surface);
        });
        SingletonTemplate<EcsComponentManager>.Inst.SubscribeRemove<AttractSurface>(cpt =>
        {
            _surfaceList.Remove(cpt as AttractSurface);
        });
    }

    public void OnUpdate()
    {
        //检测星球
        for (int i = 0; i < _surfaceList.Count; i++)
        {
            for (int j = 0; j < _attractorList.Count; j++)
            {
                // Cost grows as surfaces times attractors, every frame.
                CheckSurface(_surfaceList[i], _attractorList[j]);
            }
        }
    }

    public void OnFixedUpdate()
    {
        // The count is read once, so attractors added during the loop wait for the next step.
        var cnt = _attractorList.Count;
        for (int i = 0; i < cnt; i++)
        {
            var attractor = _attractorList[i];
            if (attractor.Surface == null)
            {
                continue;
            }
            if (attractor.Surface.Type != SurfaceType.Attract)
            {
                continue;
            }
            var surface = attractor.Surface as AttractSurface;
            if (surface == null)
            {
                continue;
            }
            // At most one of these two acts in a step: UpdatePosition needs Height <= 0 and
            // UpdateFly needs Height > 0, and UpdatePosition never changes Height.
            UpdatePosition(attractor, surface);
            UpdateFly(attractor, surface);
        }
    }

    private void UpdatePosition(Attractor attractor, AttractSurface surface)
    {
        if (attractor.Height > 0)
        {
            return;
        }
        UpdateAttraction(attractor, surface);

    }

    //角色吸附贴图
    private void UpdateAttraction(Attractor attractor, AttractSurface surface)
    {
        // Finds the new surface location by measuring how far the attractor moved from its last
        // surface point, then walking that tangential offset along the edges. For example, with
        // LastLocation 2.5, edge 2 of length 4 and an offset of 3 along its tangent, length1 is 2
        // + 3 = 5, which passes the edge end. The 1-unit overshoot is carried to edge 3 from its
        // start, and if that edge is length 2 and nearly collinear, the result is location 3.5.
        var edgeVtxs = surface.EdgeVtxs;
        Vector2 p1 = surface.transform.worldToLocalMatrix.MultiplyPoint(attractor.transform.position);
        var p2 = SurfaceUtil.GetSurfaceVertex(attractor.LastLocation, edgeVtxs, attractor.Collider.radius);
        var diff = p1 - p2;
        int index = (int)attractor.LastLocation;
        float lerp = attractor.LastLocation - index;
        float location = -1;
        var velocity = attractor.Rgbd2D.velocity;
        // Local space is needed so the velocity can be projected on the local edge tangents.
        velocity = surface.transform.worldToLocalMatrix.MultiplyVector(velocity); //换算到本地空间
        Debug.DrawLine(attractor.transform.position, (Vector2)attractor.transform.position + velocity);
        while (true)
        {
            var length = edgeVtxs[index].Length;
            var point = edgeVtxs[index].Point;
            var tangentVec = edgeVtxs[index].Tangent;
            var normalVec = edgeVtxs[index].Normal;
            var diffDot = Vector2.Dot(diff, tangentVec);
            var velocityDot = Vector2.Dot(velocity, tangentVec);
            // Drops the normal component of the velocity; it ends up along the tangent of the last
            // edge visited.
            velocity = tangentVec * velocityDot;
            if (Mathf.Abs(diffDot) < PRECISION)
            {
                // The offset has vanished, so the location is index plus lerp. After a backward
                // step lerp is 1, which can give edgeVtxs.Length; the modulo below wraps that back
                // to 0.
                location = index + lerp;
                break;
            }
            else
            {
                var length1 = length * lerp + diffDot;
                // The offset lands inside this edge (from 0 up to just short of its length), so it
                // becomes a fraction of the edge.
                if (length1 > -PRECISION && length1 - length < -PRECISION)
                {
                    location = index + length1 / length;
                    break;
                }
                else
                {
                    if (length1 - length > -PRECISION)
                    {
                        // The overshoot past the edge end is carried to the next edge, wrapping
                        // from the last edge to the first.
                        diff = tangentVec * (length1 - length);
                        index = index == edgeVtxs.Length - 1 ? 0 : index + 1;
                        lerp = 0;
                    }
                    else if (length1 < -PRECISION)
                    {
                        // A negative distance is carried to the previous edge, starting from its
                        // far end (lerp 1).
                        diff = tangentVec * length1;
                        index = index == 0 ? edgeVtxs.Length - 1 : index - 1;
                        lerp = 1;
                    }
                }
            }
        }
        location %= edgeVtxs.Length;
        index = (int)location;

        var pos1 = SurfaceUtil.GetSurfaceVertex(location, surface.EdgeVtxs);
        var pos2 = SurfaceUtil.GetSurfaceVertex(attractor.LastLocation, surface.EdgeVtxs);
        // Displacement between the old and new surface points, without the radius offset; it
        // drives both the flower distance and the roll direction.
        var lengthDiff = pos1 - pos2;
        // The same radius-aware call that produced p2, so the attractor is placed at the point the
        // search just found.
        var position = SurfaceUtil.GetSurfaceVertex(location, edgeVtxs, attractor.Collider.radius);
        position = surface.transform.localToWorldMatrix.MultiplyPoint(position);
        attractor.transform.position = position;
        // The surface length between the old and new locations is used as the roll angle in
        // radians, scaled by RotateFactor below.
        var rot = SurfaceUtil.GetSurfaceLength(attractor.LastLocation, location, surface.EdgeVtxs);
        var normal = surface.EdgeVtxs[index].Normal;
        Vector2 worldNormal = surface.transform.localToWorldMatrix.MultiplyVector(normal); //换算到世界空间
                                                                                   //角色阴影
        var shadow = GetShadow();
        // Pulls the shadow back from the attractor's centre by the radius less SHADOW_OFFSET.
        shadow.position = position - worldNormal * (attractor.Collider.radius - SHADOW_OFFSET);
        shadow.up = worldNormal;

        // Counts the player's distance travelled on the surface, so it drops a flower every 3 units.
        bool isPlayer = attractor.GetComponent<Player>() != null;
        _curFlowerInterval += isPlayer ? lengthDiff.magnitude : 0;
        //花
        if (isPlayer && Mathf.Abs(_curFlowerInterval) >= FLOWER_INTERVAL)
        {
            // Any distance beyond 3 is discarded, not carried over.
            _curFlowerInterval = 0;
            Flower flower = SingletonTemplate<LevelFlowerManager>.Inst.GenerateFlower(position - worldNormal, worldNormal); //往表面偏移一点
            // worldPositionStays keeps the flower where it spawned while making it move with the
            // surface.
            flower.transform.SetParent(surface.transform, true);
        }

        var curRot = attractor.transform.rotation.eulerAngles.z * Mathf.Deg2Rad;
        if (lengthDiff != Vector2.zero)
        {
            float sign = 0;
            // The 2D cross product of the normal and the displacement picks the roll direction.
            // With normal (0,1) and motion (1,0), it is -1, so the angle decreases (clockwise
            // about z).
            var surfanceCross = normal.x * lengthDiff.y - normal.y * lengthDiff.x;
            if (surfanceCross > 0)
            {
                sign = rot;
            }
            else
            {
                sign = -rot;
            }
            float target = curRot + sign * attractor.RotateFactor;
            float cycle = Mathf.PI * 2;
            // C# % keeps the sign, so the angle stays within ±2π.
            curRot = target % cycle;
        }

        // Surface friction: speeds above 0.5 lose 0.8 per fixed step (3 becomes 2.2); slower
        // motion is zeroed.
        if (velocity.magnitude > 0.5f)
        {
            velocity -= velocity.normalized * 0.8f;
        }
        else
        {
            velocity = Vector2.zero;
        }
        attractor.Rgbd2D.velocity = surface.transform.localToWorldMatrix.MultiplyVector(velocity); //换算到世界空间
        // Updated last, because lengthDiff and rot above need the previous location.
        attractor.LastLocation = location;
        attractor.transform.rotation = Quaternion.Euler(0, 0, curRot * Mathf.Rad2Deg);
    }

    //离地飞行
    private void UpdateFly(Attractor attractor, AttractSurface surface)
    {
        // Only airborne attractors are handled here.
        if (attractor.Height <= 0)
        {
            return;
        }
        if (_curFlyTime >= 0)
        {
            _curFlyTime += Time.deltaTime;
        }
        var edgeVtxs = surface.EdgeVtxs;
        var pos = surface.transform.worldToLocalMatrix.MultiplyPoint(attractor.transform.position);
        var location = SurfaceUtil.GetSurfaceLocation(pos, edgeVtxs);
        var normal = SurfaceUtil.GetSurfaceNormal(location, edgeVtxs);
        // Gravity acts along the surface normal at the nearest location, scaled by the surface
        // strength, the body mass and the attractor's own factor, such as a bubble's.
        var gravity = normal * surface.Gravity * attractor.Rgbd2D.mass * attractor.GravityFactor;
        gravity = surface.transform.localToWorldMatrix.MultiplyVector(gravity);
        attractor.Rgbd2D.AddForce(gravity);
        Debug.DrawLine(attractor.transform.position, (Vector2)attractor.transform.position + gravity);
        // Height is the distance along the normal from the edge's start vertex, minus the collider
        // radius.
        attractor.Height = Vector2.Dot((Vector2)pos - edgeVtxs[(int)location].Point, normal) - attractor.Collider.radius;
        if (attractor.Height < 0)
        {
            // Landing: the height is clamped, a sound plays, and the fly timer restarts, so the
            // next step takes the sliding path.
            attractor.Height = 0;
            SingletonTemplate<SoundManager>.Inst.PlaySound(29, false);
            _curFlyTime = 0;
        }
        attractor.LastLocation = location;
        //阴影
        var shadow = GetShadow();
        // The shadow scales linearly from 20 at height 0 down to 0 at height 15; at height 7.5 it
        // is 10, and heights above 15 clamp to 0.
        float scale = (15 - attractor.Height) / 15 * SHADOW_MAX_SCALE;
        scale = scale < 0 ? 0 : scale;
        Vector2 shadowDir = surface.transform.localToWorldMatrix.MultiplyVector(normal);
        Vector2 shadowPos = surface.transform.localToWorldMatrix.MultiplyPoint(SurfaceUtil.GetSurfaceVertex(location, surface.EdgeVtxs));
        shadow.position = shadowPos + shadowDir * SHADOW_OFFSET;
        shadow.up = shadowDir;
        shadow.localScale = new Vector3(scale, scale, scale);
        if (_curFlyTime >= FLY_TIME)
        {
            _curFlyTime = -1;
        }
    }

    private void OnJump(Attractor attractor)
    {
        // Three cases. An airborne attractor with a boost gets one extra impulse and loses the
        // boost. An airborne attractor without one is ignored. A grounded attractor jumps.
        if (attractor.Height > 0 && attractor.JumpImpulse > 0)
        {
            //空中补冲
            var surface = attractor.Surface as AttractSurface;
            var normal = SurfaceUtil.GetSurfaceNormal(attractor.LastLocation, surface.EdgeVtxs);
            normal = surface.transform.localToWorldMatrix.MultiplyVector(normal);
            attractor.Rgbd2D.AddForce(normal * attractor.JumpImpulse * 0.1f * attractor.Rgbd2D.mass, ForceMode2D.Impulse);
            // Clearing the boost lets BubbleSystem see it was used and pop the bubble.
            attractor.JumpImpulse = 0;
            return;
        }
        else if (attractor.Height > 0)
        {
            return;
        }
        var surface2 = attractor.Surface as AttractSurface;
        // A positive Height moves the attractor onto the UpdateFly path from the next fixed step;
        // the same 0.5 lifts it off the edge below.
        attractor.Height = 0.5f;
        var normal2 = SurfaceUtil.GetSurfaceNormal(attractor.LastLocation, surface2.EdgeVtxs);
        normal2 = surface2.transform.localToWorldMatrix.MultiplyVector(normal2);
        var impulse = normal2 * 350 * attractor.JumpVelocityFactor * attractor.Rgbd2D.mass;
        // The speed term uses the speed before it is scaled below. For example, mass 1, both
        // factors 1 and speed 4 give an impulse of 354 along the normal.
        impulse += normal2 * attractor.Rgbd2D.velocity.magnitude * attractor.JumpForceFactor;
        attractor.Rgbd2D.velocity *= attractor.JumpVelocityOffset;
        attractor.Rgbd2D.AddForce(impulse, ForceMode2D.Impulse);
        attractor.transform.position = (Vector2)attractor.transform.position + normal2 * attractor.Height;
    }

    private void CheckSurface(AttractSurface surface, Attractor attractor)
    {
        // An attractor on a non-attract surface is never taken over; one with no surface always
        // is.
        if (attractor.Surface == surface)
        {
            return;
        }
        if (attractor.Surface != null)
        {
            if (attractor.Surface.Type != SurfaceType.Attract)
            {
                return;
            }
        }
        var edgeVtxs = surface.EdgeVtxs;
        var pos = surface.transform.worldToLocalMatrix.MultiplyPoint(attractor.transform.position);
        var location = SurfaceUtil.GetSurfaceLocation(pos, edgeVtxs);
        var normal = SurfaceUtil.GetSurfaceNormal(location, edgeVtxs);
        float height = Vector2.Dot((Vector2)pos - edgeVtxs[(int)location].Point, normal) - attractor.Collider.radius;
        // Switches when the attractor has no surface or sits lower above this one than its current
        // Height. Negative heights clamp to 0, so the attractor lands at once.
        if (attractor.Surface == null || height < attractor.Height)
        {
            height = height < 0 ? 0 : height;
            attractor.Height = height;
            attractor.Surface = surface;
            attractor.LastLocation = location;
            // Sets the global physics gravity on every switch, for all bodies.
            Physics2D.gravity = new Vector2(0, -32);
        }
    }

    private Transform GetShadow()
    {
        if (_shadowSprite == null)
        {
            // Loads and instantiates the prefab on first use only; later calls return the same
            // transform.
            _shadowSprite = GameObject.Instantiate(Resources.Load<GameObject>("Level/Shadow")).transform;
        }
        return _shadowSprite;
    }

    private bool RealIsZero(float value)
    {
        return Mathf.Abs(value) < PRECISION;
    }
}
