/*
 * Keeps the player's save data in memory and writes the whole file after every change. Init must
 * run first, and the skin and tail loaders also need DataManager's shop table to be loaded.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// 玩家存档管理: 语言, 当前皮肤和拖尾
/// </summary>
public class PlayerManager : SingletonTemplate<PlayerManager>
{
    private PlayerData _playerData;

    public void Init()
    {
        _playerData = FileUtil.Load<PlayerData>(GameSetting.PLAYER_DATA_PATH);
        // Saving right after loading makes sure the file exists even on a first run.
        Save();
    }

    public ConfigManager.LanguageType GetLanguageType()
    {
        return _playerData.LanguageType;
    }

    public void SetLanguage(ConfigManager.LanguageType type)
    {
        _playerData.LanguageType = type;
        Save();
    }

    public int GetSkin()
    {
        return _playerData.CurrentSkin;
    }

    public void SetSkin(int id)
    {
        _playerData.CurrentSkin = id;
        Save();
    }

    public int GetTail()
    {
        return _playerData.CurrentTail;
    }

    public void SetTail(int id)
    {
        _playerData.CurrentTail = id;
        Save();
    }

    public void Clear()
    {
        _playerData = new PlayerData();
        // Only the file is removed; nothing is written until the next setter saves the fresh data.
        // File.Delete does not throw when the file is already gone.
        File.Delete(GameSetting.PLAYER_DATA_PATH);
    }

    /// <summary>
    /// 当前皮肤的展示(新实例), 没有皮肤时返回null
    /// </summary>
    public GameObject LoadCurrentSkin()
    {
        return LoadDisplay("Skin/", GetSkin());
    }

    /// <summary>
    /// 当前拖尾的展示(新实例), 没有拖尾时返回null
    /// </summary>
    public GameObject LoadCurrentTail()
    {
        return LoadDisplay("Tail/", GetTail());
    }

    /// <summary>
    /// Example: id 5 finds shop row 5 and loads folder plus its show_pic from Resources; a missing
    /// row or prefab returns null, and each call returns a new instance that the caller owns.
    /// </summary>
    private GameObject LoadDisplay(string folder, int id)
    {
        t_shop shop = DataManager.Inst.GetShop(id);
        if (shop == null)
        {
            return null;
        }
        GameObject prefab = Resources.Load<GameObject>(folder + shop.show_pic);
        if (prefab == null)
        {
            return null;
        }
        return GameObject.Instantiate(prefab);
    }

    private void Save()
    {
        FileUtil.Save(GameSetting.PLAYER_DATA_PATH, _playerData);
    }
}
