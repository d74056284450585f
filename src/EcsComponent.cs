/*
 * Keeps the EcsComponentManager entry in step with the enabled state; _isAdded records whether
 * this component is currently registered.
 */
using UnityEngine;

/// <summary>
/// Ecs组件基类: 启用时加入 EcsComponentManager, 禁用或销毁时移除, 系统通过它的添加/移除消息处理组件
/// </summary>
public class EcsComponent : ComponentBase
{
    private bool _isAdded;

    protected virtual void OnEnable()
    {
        _isAdded = true;
        SingletonTemplate<EcsComponentManager>.Inst.Add(this);
    }

    protected virtual void OnDisable()
    {
        RemoveFromManager();
    }

    protected override void OnDestroy()
    {
        // Unity calls OnDisable before OnDestroy on an active object, so here _isAdded is usually
        // already false.
        RemoveFromManager();
        base.OnDestroy();
    }

    private void RemoveFromManager()
    {
        // 只移除一次, 已禁用的组件销毁时不再发移除消息
        if (!_isAdded) return;
        _isAdded = false;
        SingletonTemplate<EcsComponentManager>.Inst.Remove(this);
    }
}
