/// <summary>
/// 沿所在星球表面自己移动的物体
/// </summary>
public class AutoMove : EcsComponent
{
    public float MoveSpeed = 8;

    public Attractor Attractor { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        // Cached from the same object; null if it has no Attractor.
        Attractor = GetComponent<Attractor>();
    }
}
