/// <summary>
/// 背景音乐, 值是音乐id (Resources/Music/<id>)
/// </summary>
public enum SOUND_MUSIC
{
    MAIN = 1,
}

/// <summary>
/// 音效, 值是音效id (Resources/Sound/<id>)
/// </summary>
public enum SOUND_EFFECT
{
    CLICK = 15,
    CGSE = 30,
    CGLAND = 31,
    PLAYER_HINT = 32,
}

/// <summary>
/// 具名音效, 值是音效id; 片头的音效按镜头顺序排在 WindowFilmMeteorite 之后
/// </summary>
public enum Sound
{
    sfx_UI_Button_Reset = 16,
    camera = 17,
    Unlock = 18,
    Unlock2 = 19,
    WindowFilmMeteorite = 40,
    WindowFilm1 = 41,
    WindowFilm2 = 42,
    WindowFilm3 = 43,
    WindowFilm4 = 44,
}
