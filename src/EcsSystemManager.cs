/*
 * Holds the fixed list of ECS systems; the list order is the order of both the Setup and the
 * OnLoaded calls.
 */
using System.Collections.Generic;

/// <summary>
/// 创建所有Ecs系统, 先逐个 Setup, 全部完成后再逐个 OnLoaded; 游戏启动时调用一次
/// </summary>
public class EcsSystemManager : SingletonTemplate<EcsSystemManager>
{
    private List<EcsSystem> _systemList = new List<EcsSystem>();

    public void Init()
    {
        _systemList.Add(new AttractSurfaceSystem());
        _systemList.Add(new AutoMoveSystem());
        _systemList.Add(new BubbleSystem());
        _systemList.Add(new FoodBeanSystem());
        _systemList.Add(new JoystickSystem());
        _systemList.Add(new MovePlanetSystem());
        _systemList.Add(new PlayerSystem());
        _systemList.Add(new VortexSystem());
        _systemList.Add(new DamageSystem());
        _systemList.Add(new SuccessStarSystem());
        _systemList.Add(new GuideTriggerSystem());

        // Every Setup finishes before any OnLoaded, so an OnLoaded can rely on subscriptions made
        // by systems that come later in the list.
        for (int i = 0; i < _systemList.Count; i++)
        {
            _systemList[i].Setup();
        }
        for (int i = 0; i < _systemList.Count; i++)
        {
            _systemList[i].OnLoaded();
        }
    }
}
