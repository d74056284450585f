using System.Collections.Generic;

/// <summary> 章节表 (Resources/Config/t_chapter.json) </summary>
public class t_chapter
{
    public int id;
    public int name;
    public List<int> level;
    public string icon;
    public int item1;   //解锁商品, -1: 无
    public int item2;
}
