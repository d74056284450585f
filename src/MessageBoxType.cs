/// <summary> 消息框按钮样式 </summary>
public enum MessageBoxType
{
    Single,
    Double,
    DoubleReverse,
}
