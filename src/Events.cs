using UnityEngine;

// 游戏事件, 通过 EventAggregator 发布

/// <summary> 启动完成, 进入主界面 </summary>
public class EventKernelLoad { }

/// <summary> 玩家死亡 </summary>
public class OnPlayerDead { }

/// <summary> 吃到星星 </summary>
public class OnEatStar
{
    public Vector3 Position;
}

/// <summary> 吃到过关星星 </summary>
public class OnEatSuccessStar { }

/// <summary> 关卡开始 </summary>
public class OnGameBegin { }

/// <summary> 金币变化 </summary>
public class OnCoinChanged
{
    public int Coin;

    public OnCoinChanged(int coin)
    {
        Coin = coin;
    }
}

/// <summary> 道具数量变化 </summary>
public class OnPropChanged
{
    public ShopType Type;
    public int Count;

    public OnPropChanged(ShopType type, int count)
    {
        Type = type;
        Count = count;
    }
}

/// <summary> 玩家移动 </summary>
public class OnPlayerMove { }

/// <summary> 玩家跳跃 </summary>
public class OnPlayerJump { }

/// <summary> 进入或离开引导区域 </summary>
public class OnGuideTrigger
{
    public bool EnterOrExit;    //true: 进入
    public bool IsJumpLight;
    public bool IsJoystickLight;
}
