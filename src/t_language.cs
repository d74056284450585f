/// <summary> 多语言表 (Resources/Config/t_language.json) </summary>
public class t_language
{
    public int id;
    /// <summary>
    /// Each column holds the same text in one language, keyed by id.
    /// </summary>
    public string chinese;
    public string english;
    public string traditional;
    public string French;
    public string German;
    public string Spanish;
    public string Japanese;
    public string Russian;
}
