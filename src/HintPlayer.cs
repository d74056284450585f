/*
 * Replays recorded hint animations. On first use, Play loads a binary-serialized HintContainer
 * from Resources, then picks the frame table for a hint id and shows the hint object. OnUpdate
 * runs through the UpdateManager and applies one Frame per update to the hint's position and z
 * rotation. It moves a lazily created bubble along with the hint and restarts the same hint when
 * the frames run out.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class HintPlayer : SingletonTemplate<HintPlayer>, IUpdate
{
    HintContainer _hintContainer;
    Transform _hint;
    Transform _bubble;

    bool _isPlay;
    int _frame;
    Dictionary<int, Frame> _frameDict;
    int _curId;
    public void Stop()
    {
        if (_isPlay)
        {
            _isPlay = false;
            if (_hint)
                _hint.gameObject.SetActive(false);
        }
    }

    public void Play(int id)
    {
        _curId = id;
        if (_hintContainer == null)
        {
            Load();
        }

        // A missing asset leaves the container null, so each later Play tries Load again. An
        // unknown id does nothing.
        if (_hintContainer == null || !_hintContainer.FrameDict.ContainsKey(id)) 
            return;

        _frameDict = _hintContainer.FrameDict[id];

        if(_hint == null)
        {
            _hint = GameObject.Instantiate(Resources.Load<GameObject>("Level/Hint")).transform;
        }

        SingletonBehaviour<UpdateManager>.Inst.AddUpdate(this);
        _isPlay = true;
        _frame = 0;
        _hint.gameObject.SetActive(true);
    }

    public void OnUpdate()
    {
        // A zero delta time, as when time is scaled to zero, holds playback on the current frame.
        if (!_isPlay || Time.deltaTime == 0f)
            return;

        if (_frameDict.ContainsKey(_frame))
        {
            Frame frame = _frameDict[_frame];

            Vector2 frameVector = new Vector2(frame.X, frame.Y);
            _hint.position = frameVector;
            _hint.rotation = Quaternion.Euler(0, 0, frame.R);

            if(frame.IsInBubble)
            {
                if (_bubble == null)
                    _bubble = GameObject.Instantiate(Resources.Load<GameObject>("Actor/Display/Bubble")).transform;
                
                _bubble.position = frameVector;
                _bubble.gameObject.SetActive(true);
            }
            else if(_bubble != null)
                _bubble.gameObject.SetActive(false);

            _frame++;
        }
        else
        {
            // Frames are keyed 0, 1, 2 and so on, and the first missing key ends the sequence. For
            // example, keys 0 to 119 play for 120 updates, then playback restarts at frame 0.
            Play(_curId);
        }
    }

    public void Load()
    {
        TextAsset text = Resources.Load<TextAsset>("Level/hint");
        if (text == null)
        {
            return;
        }
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream(text.bytes);
        _hintContainer = bf.Deserialize(ms) as HintContainer;
    }
}
