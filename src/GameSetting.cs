/*
 * Builds the save-file paths under Application.persistentDataPath, one file for each kind of save
 * data.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// 存档路径
/// </summary>
public static class GameSetting
{
    /// <summary>
    /// Each property recomputes its path on every read.
    /// </summary>
    public static string ACHIEVEMENT_DATA_PATH => Path.Combine(Application.persistentDataPath, "achievement.dat");
    public static string SHOP_DATA_PATH => Path.Combine(Application.persistentDataPath, "shop.dat");
    public static string CHAPTER_DATA_PATH => Path.Combine(Application.persistentDataPath, "chapter.dat");
    public static string ORDER_DATA_PATH => Path.Combine(Application.persistentDataPath, "order.dat");
    public static string PLAYER_DATA_PATH => Path.Combine(Application.persistentDataPath, "player.dat");
    public static string SOUND_DATA_PATH => Path.Combine(Application.persistentDataPath, "sound.dat");
}
