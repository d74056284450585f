/// <summary>
/// 单例模板, 第一次访问 Inst 时创建
/// </summary>
public class SingletonTemplate<T> where T : class, new()
{
    private static T _inst;

    public static T Inst
    {
        get
        {
            if (_inst == null) _inst = new T();
            return _inst;
        }
    }
}
