/*
 * Drives per-frame callbacks for registered objects from one MonoBehaviour, calling each list in
 * registration order inside Unity's Update, FixedUpdate and LateUpdate. Add methods ignore an
 * object already in the list, so registering twice still gives one call per frame.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 统一管理需要执行Update方法的类
/// </summary>
public class UpdateManager : SingletonBehaviour<UpdateManager>
{
    private List<IUpdate> _updateList = new List<IUpdate>();
    private List<IFixedUpdate> _fixedUpdateList = new List<IFixedUpdate>();
    private List<ILateUpdate> _lateUpdateList = new List<ILateUpdate>();

    public void AddUpdate(IUpdate call)
    {
        if (!_updateList.Contains(call)) _updateList.Add(call);
    }

    public void AddFixedUpdate(IFixedUpdate call)
    {
        if (!_fixedUpdateList.Contains(call)) _fixedUpdateList.Add(call);
    }

    public void AddLateUpdate(ILateUpdate call)
    {
        if (!_lateUpdateList.Contains(call)) _lateUpdateList.Add(call);
    }

    public void RemoveUpdate(IUpdate call)
    {
        if (_updateList.Contains(call)) _updateList.Remove(call);
    }

    public void RemoveFixedUpdate(IFixedUpdate call)
    {
        if (_fixedUpdateList.Contains(call)) _fixedUpdateList.Remove(call);
    }

    public void RemoveLateUpdate(ILateUpdate call)
    {
        if (_lateUpdateList.Contains(call)) _lateUpdateList.Remove(call);
    }

    private void Update()
    {
        // Count is read on each pass, so an entry added during the loop runs in the same frame,
        // while removing the current or an earlier entry shifts the rest down and the next one is
        // skipped that frame.
        for (int i = 0; i < _updateList.Count; i++)
        {
            _updateList[i].OnUpdate();
        }
    }

    private void FixedUpdate()
    {
        for (int i = 0; i < _fixedUpdateList.Count; i++)
        {
            _fixedUpdateList[i].OnFixedUpdate();
        }
    }

    private void LateUpdate()
    {
        for (int i = 0; i < _lateUpdateList.Count; i++)
        {
            _lateUpdateList[i].OnLateUpdate();
        }
    }
}
