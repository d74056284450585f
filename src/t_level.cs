using System.Collections.Generic;

/// <summary> 关卡表 (Resources/Config/t_level.json) </summary>
public class t_level
{
    /// <summary>
    /// No level may use id 0, since a next_level of 0 marks the last level.
    /// </summary>
    public int id;
    public string level;        //关卡预制名 Level/Prefab/<level>, Level/Map/<level>
    public string name;
    public int star;            //关卡星星数
    public int next_level;      //0: 最后一关
    public int chapter;
    public string player_hint;
    public string ready_hint;   //UI/Hints/<ready_hint>
    public List<int> item;      //首次进入赠送的商品
}
