/// <summary> 星球表面类型 </summary>
public enum SurfaceType
{
    Attract,
    Vortex,
}
