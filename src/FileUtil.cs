/*
 * Saves and loads whole object graphs with BinaryFormatter; every type written must be
 * [Serializable].
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// 存档读写 (二进制序列化)
/// </summary>
public static class FileUtil
{
    /// <summary> 没有存档时返回新的 T </summary>
    public static T Load<T>(string path) where T : new()
    {
        // A missing file yields a default-constructed T, so a first run starts from fresh data.
        if (!File.Exists(path)) return new T();

        using (var fs = File.OpenRead(path))
        {
            return (T)new BinaryFormatter().Deserialize(fs);
        }
    }

    public static void Save(string path, object obj)
    {
        // File.Create overwrites any existing save.
        using (var fs = File.Create(path))
        {
            new BinaryFormatter().Serialize(fs, obj);
        }
    }
}
