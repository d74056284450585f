using System;

/// <summary>
/// 可以吸附 Attractor 的表面 (星球或漩涡), OnJump 由对应的系统设置
/// </summary>
public abstract class SurfaceBase : EcsComponent
{
    public abstract SurfaceType Type { get; }

    public Action<Attractor> OnJump { get; set; }
}
