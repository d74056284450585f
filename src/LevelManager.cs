/*
 * Runs one level at a time. EnterLevel reads the level config, spawns the camera rig, loads the
 * level, map and player prefabs by the level name, instantiates them, opens the level window and
 * starts the intro. The prefabs stay referenced while the level is active, so ResetLevel rebuilds
 * only the instances without reloading anything, while ExitLevel drops the prefabs, closes the
 * window and destroys the cameras. NextLevel chains ExitLevel and EnterLevel, or returns to
 * chapter selection when there is no next level.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using Config;

public class LevelManager : SingletonTemplate<LevelManager>
{
    public bool IsBegin;
    private string _levelName;
    private int _levelId;
    private t_level _level;
    
    private XmlDocument _xmlDoc;
    private Vector2[] _animBezier;

    private PlayerHint _Hint;

    private GameObject _levelRes;
    private GameObject _levelMapRes;
    private GameObject _playerRes;

    private GameObject _levelInst;
    private GameObject _levelMapInst;
    private GameObject _playerInst;

    private GameObject _cameras;

    private WindowLevel _wndLevel;
    private GameCamera _gc;

    public void EnterLevel(int levelId)
    {
        IsBegin = false;
        _levelId = levelId;
        _level = DataManager.Inst.GetLevel(levelId);
        _levelName = _level.level;
        
        // The camera must exist before CreateLevel, which writes the start position into _gc.
        // LoadLevel must run before CreateLevel because it fills the prefab fields that
        // CreateLevel instantiates.
        CreateCamera();
        LoadLevel();
        CreateLevel();

        // The window is opened before BeginAnimation, which calls into _wndLevel.
        CreateWindowLevel();
        BeginAnimation();
    }

    public int GetLevelId()
    {
        return _levelId;
    }

    public void ResetLevel()
    {
        GameManager.Inst.StartCoroutine(Reset());
    }

    /// <summary>
    /// 下一个关卡
    /// </summary>
    public void NextLevel()
    {
        var config = DataManager.Inst.GetLevel(_levelId);
        // A next_level of 0 marks the last level. The state machine then switches to the main
        // state with the chapter window, and this branch does not call ExitLevel.
        if (config.next_level == 0)
        {
            GameManager.Inst.FSM.Switch("GameStateMain", "WindowChapterChoose");
            return;
        }
        ExitLevel();
        EnterLevel(config.next_level);
    }

    /// <summary>
    /// 退出关卡
    /// </summary>
    public void ExitLevel()
    {
        // The prefab references are dropped before UnloadUnusedAssets so the loaded prefabs can be
        // released once their instances are destroyed.
        _levelRes = null;
        _levelMapRes = null;
        _playerRes = null;
        _wndLevel.OnClose();
        GameObject.Destroy(_cameras);
        DestroyInst();
        
        Resources.UnloadUnusedAssets();
    }

    public string GetLevelName()
    {
        return _levelName;
    }

    public void HideCurrentWindow()
    {
        if (_wndLevel)
        {
            _wndLevel.Hide();
        }
    }
    
    private IEnumerator Reset()
    {
        IsBegin = false;
        DestroyInst();
        // Destroy takes effect only at the end of the frame. Waiting here lets the old instances
        // go before unused assets are unloaded and new ones are built from the still-held prefabs.
        yield return new WaitForEndOfFrame();
        Resources.UnloadUnusedAssets();
        // Only the instances are rebuilt. The camera rig and window are kept, and CreateHint is
        // not called here, so a hint removed by DestroyInst is not recreated.
        CreateLevel();
        _wndLevel.Reset();
    }

    private void CreateWindowLevel()
    {
        _wndLevel = WindowManager.Inst.OpenWindow("WindowLevel", UILayer.Popup) as WindowLevel;
    }

    /// <summary>
    /// 创建关卡难度提示
    /// </summary>
    private void CreateHint()
    {
        if (!string.IsNullOrEmpty(_level.player_hint))
        {
            _Hint = GameObject.Instantiate(Resources.Load<PlayerHint>("UI/Hints/Hint_player_effect"));
            UIManager.Inst.Add(_Hint.transform, UILayer.Popup);
        }
    }

    /// <summary>
    /// 加载关卡资源
    /// </summary>
    private void LoadLevel()
    {
        // All three prefabs are looked up by path, the level and map by the level name. A missing
        // level or map prefab is only logged here.
        _levelRes = Resources.Load<GameObject>("Level/Prefab/" + _levelName);
        _levelMapRes = Resources.Load<GameObject>("Level/Map/" + _levelName);
        _playerRes = Resources.Load<GameObject>("Actor/Player");
        if (_levelRes == null)
        {
            Debug.LogError("can't load level info " + _levelName);
        }
        if (_levelMapRes == null)
        {
            Debug.LogError("can't load level map " + _levelName);
        }
    }

    /// <summary>
    /// 创建关卡元素
    /// </summary>
    private void CreateLevel()
    {
        _levelInst = GameObject.Instantiate(_levelRes);
        _levelInst.name = _levelRes.name;
        
        _levelMapInst = GameObject.Instantiate(_levelMapRes);
        _levelMapInst.name = _levelRes.name +"_Map";
        
        _playerInst = GameObject.Instantiate(_playerRes);
        
        // The level prefab needs a child named StartPoint. The cast to Vector2 drops z, so the
        // player sits at z = 0 and the camera receives the same 2D point.
        var startPointPos = (Vector2)_levelInst.transform.Find("StartPoint").position;
        _playerInst.transform.position = startPointPos;
        _gc.StartPoint.Value = startPointPos;
    }
    
    /// <summary>
    /// 创建主相机
    /// </summary>
    private void CreateCamera()
    {
        _cameras = GameObject.Instantiate(Resources.Load<GameObject>("Level/Cameras"));
        _gc = _cameras.GetComponentInChildren<GameCamera>();
    }

    private void BeginAnimation()
    {
        CG.Inst.Begin(_playerInst, () =>
        {
             _wndLevel.ReadyAnimation();
        });
        _wndLevel.BeginAnimation();
        CreateHint();
    }

    /// <summary>
    /// Each object goes through Unity's null test, so objects already destroyed are skipped. The
    /// flower manager is cleared every time.
    /// </summary>
    private void DestroyInst()
    {
        if (_levelInst)
        {
            GameObject.Destroy(_levelInst);
        }
        if (_levelMapInst)
        {
            GameObject.Destroy(_levelMapInst);
        }
        if (_playerInst)
        {
            GameObject.Destroy(_playerInst);
        }
        if (_Hint)
        {
            GameObject.Destroy(_Hint.gameObject);
        }
        LevelFlowerManager.Inst.Clear();
    }
}
