/// <summary> 全局参数表 (Resources/Config/t_global.json) </summary>
public class t_global
{
    public int id;
    public int parameterInt;
}
