/*
 * Loads each config table from a JSON text asset into an id-keyed ConfigContainer and serves
 * single rows by id. LoadAll must run before any getter, because every container stays null until
 * then. Four containers are public fields; the level, language and global tables are reached only
 * through their getters.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// 配置表, 从 Resources/Config/<表名>.json 读取
/// </summary>
public class DataManager : SingletonTemplate<DataManager>
{
    public ConfigContainer<t_shop> shopContainer;
    public ConfigContainer<t_achievement> achievementContainer;
    public ConfigContainer<t_chapter> chapterContainer;
    public ConfigContainer<t_notification> notificationContainer;

    private ConfigContainer<t_level> _levelContainer;
    private ConfigContainer<t_language> _languageContainer;
    private ConfigContainer<t_global> _globalContainer;

    public void LoadAll()
    {
        shopContainer = Load<t_shop>("t_shop", t => t.id);
        achievementContainer = Load<t_achievement>("t_achievement", t => t.id);
        chapterContainer = Load<t_chapter>("t_chapter", t => t.id);
        notificationContainer = Load<t_notification>("t_notification", t => t.id);
        _levelContainer = Load<t_level>("t_level", t => t.id);
        _languageContainer = Load<t_language>("t_language", t => t.id);
        _globalContainer = Load<t_global>("t_global", t => t.id);
    }

    public t_shop GetShop(int id)
    {
        return Get(shopContainer, id);
    }

    public t_achievement GetAchievement(int id)
    {
        return Get(achievementContainer, id);
    }

    public t_level GetLevel(int id)
    {
        return Get(_levelContainer, id);
    }

    public t_chapter GetChapter(int id)
    {
        return Get(chapterContainer, id);
    }

    public t_language GetLanguage(int id)
    {
        return Get(_languageContainer, id);
    }

    public t_global GetGlobal(int id)
    {
        return Get(_globalContainer, id);
    }

    private static T Get<T>(ConfigContainer<T> container, int id) where T : class
    {
        T t;
        // A missing id leaves t at its default, so the getter returns null.
        container.Dict.TryGetValue(id, out t);
        return t;
    }

    private static ConfigContainer<T> Load<T>(string name, Func<T, int> getId)
    {
        var container = new ConfigContainer<T>();
        // Resources.Load takes the path without extension and returns the text asset.
        var text = Resources.Load<TextAsset>("Config/" + name);
        // IncludeFields lets the rows' public fields be filled; by default System.Text.Json binds
        // only properties.
        var rows = JsonSerializer.Deserialize<List<T>>(text.text, new JsonSerializerOptions { IncludeFields = true });
        for (int i = 0; i < rows.Count; i++)
        {
            // Rows are keyed by their own id; a later row with the same id replaces the earlier
            // one.
            container.Dict[getId(rows[i])] = rows[i];
        }
        return container;
    }
}
