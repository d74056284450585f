/// <summary> UI 层级, 从下到上 </summary>
public enum UILayer
{
    Popup,
    Message,
    Top,
}
