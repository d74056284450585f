namespace Config
{
    /// <summary> 代码里用到的多语言 id (t_language) </summary>
    public enum LanguageId
    {
        about_grade = 3040,
        achievement_tishi = 3041,
    }
}
