/// <summary> 成就表 (Resources/Config/t_achievement.json) </summary>
public class t_achievement
{
    public int id;
    public int type;            //AchievementType
    public string parameter;
    public int max;
    public int reward;          //金币
    /// <summary>
    /// name and text are ids looked up in the language table.
    /// </summary>
    public int name;
    public int text;
}
