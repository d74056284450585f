/*
 * Per-object state for something held by a surface: tuning factors, the current Surface, its
 * Height above it and a last location along it, plus the collider and rigidbody cached from the
 * same object.
 */
using UnityEngine;

/// <summary>
/// 被表面吸附的物体: 在表面上时 Height 为 0 沿边滑动, 离地后在表面引力下飞行
/// </summary>
public class Attractor : EcsComponent
{
    public float RotateFactor = 0.5f;       //沿表面滚动时每单位距离转的弧度
    public float GravityFactor = 1;
    public float JumpImpulse;               //空中补冲 (泡泡给的)
    public float JumpVelocityFactor = 0.1f;
    public float JumpForceFactor = 0.5f;
    public float JumpVelocityOffset = 1;
    public float MaxVelocity = 15;

    public SurfaceBase Surface { get; set; }
    public float Height { get; set; }
    public float LastLocation { get; set; }

    public CircleCollider2D Collider { get; private set; }
    public Rigidbody2D Rgbd2D { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        // Either stays null if the object lacks that component.
        Collider = GetComponent<CircleCollider2D>();
        Rgbd2D = GetComponent<Rigidbody2D>();
    }
}
