/*
 * Indexes entities by EntityId for lookup. Adding an id that is already present keeps the existing
 * entity and ignores the new one; removing an unknown id does nothing, and looking one up returns
 * null.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 游戏Entity实体管理器
/// </summary>
public class EcsEntityManager : SingletonTemplate<EcsEntityManager>
{
    /// <summary> 存放所有Entity的字典 </summary>
    private Dictionary<long, EcsEntity> _entityDict = new Dictionary<long, EcsEntity>();
    
    public void Add(EcsEntity entity)
    {
        if (!_entityDict.ContainsKey(entity.EntityId))
        {
            _entityDict.Add(entity.EntityId, entity);
        }
    }

    public void Remove(long id)
    {
        if (_entityDict.ContainsKey(id))
        {
            _entityDict.Remove(id);
        }
    }

    public EcsEntity GetEntityById(long id)
    {
        if (_entityDict.ContainsKey(id))
        {
            return _entityDict[id];
        }
        return null;
    }
}
