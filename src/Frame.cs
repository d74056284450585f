using System;

/// <summary> 提示录像的一帧 </summary>
[Serializable]
public class Frame
{
    /// <summary>
    /// Position of the recorded frame; R holds the z-axis angle.
    /// </summary>
    public float X;
    public float Y;
    public float R;         //z轴角度
    public bool IsInBubble;
}
