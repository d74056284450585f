/// <summary> 推送表 (Resources/Config/t_notification.json), id 3 为电视 </summary>
public class t_notification
{
    public int id;
    public int parameter;   //冷却的商品id
    public int title;
    public int text;
}
