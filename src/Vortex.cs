using UnityEngine;

/// <summary>
/// 漩涡: 碰到的 Attractor 被带着绕圈, 跳跃时按转速甩出
/// </summary>
public class Vortex : SurfaceBase
{
    public float Radius = 4;
    public float RotationSpeed = 120;   //度/秒
    public float LaunchFactor = 4;

    public float Angle { get; set; }

    public override SurfaceType Type => SurfaceType.Vortex;
}
