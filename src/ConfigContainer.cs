using System.Collections.Generic;

/// <summary> 一张配置表, 按 id 索引 </summary>
public class ConfigContainer<T>
{
    public Dictionary<int, T> Dict = new Dictionary<int, T>();
}
