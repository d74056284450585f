/*
 * Gives each entity a unique id when it wakes and registers it with the shared manager, removing
 * it by that id when destroyed.
 */
using UnityEngine;

/// <summary>
/// 游戏实体, 创建时分配 EntityId 并加入 EcsEntityManager, 销毁时移除
/// </summary>
public class EcsEntity : MonoBehaviour
{
    private static long _nextId;

    public long EntityId { get; private set; }

    void Awake()
    {
        // Pre-increment makes the first id 1, so an unset id of 0 never matches an entity.
        EntityId = ++_nextId;
        SingletonTemplate<EcsEntityManager>.Inst.Add(this);
    }

    void OnDestroy()
    {
        SingletonTemplate<EcsEntityManager>.Inst.Remove(EntityId);
    }
}
