/*
 * Camera that jumps to StartPoint whenever that changes and otherwise eases toward the player in
 * each late update, keeping its own z.
 */
using UniRx;
using UnityEngine;

/// <summary>
/// 关卡相机: 关卡开始时对准出生点, 之后跟随玩家
/// </summary>
public class GameCamera : ComponentBase, ILateUpdate
{
    public static GameCamera Main;

    public Camera Camera;
    public float FollowSpeed = 5;

    public ReactiveProperty<Vector2> StartPoint { get; private set; }

    protected override void Awake()
    {
        base.Awake();
        Main = this;
        StartPoint = new ReactiveProperty<Vector2>();
        // UniRx pushes the current value on subscribe, so the camera first moves to (0, 0).
        StartPoint.Subscribe(point =>
        {
            transform.position = new Vector3(point.x, point.y, transform.position.z);
        }).DisposeWith(this);
    }

    public void OnLateUpdate()
    {
        if (Player.Main == null)
            return;
        Vector3 target = Player.Main.transform.position;
        target.z = transform.position.z;
        // Moves by deltaTime*FollowSpeed of the remaining gap: at 60 fps with speed 5 that is
        // about 8% per frame.
        transform.position = Vector3.Lerp(transform.position, target, Time.deltaTime * FollowSpeed);
    }
}
