using System;
using System.Collections.Generic;

/// <summary>
/// 提示录像: 关卡id -> (帧号 -> 帧)
/// </summary>
[Serializable]
public class HintContainer
{
    public Dictionary<int, Dictionary<int, Frame>> FrameDict = new Dictionary<int, Dictionary<int, Frame>>();
}
