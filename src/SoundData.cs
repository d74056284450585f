/*
 * Saved audio switches; music and sound both start on.
 */
using System;
using UnityEngine;

/// <summary>
/// 音量管理
/// </summary>
[Serializable]
public class SoundData
{
    public bool MusicOn = true;
    public bool SoundOn = true;
}
