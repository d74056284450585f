/*
 * Plays music on one looping AudioSource and effects on a growing pool of AudioSources, all on one
 * persistent GameObject. Init must run before any other member, because it loads SoundData and
 * creates the root and the music source. Music plays only while MusicOn is true, StopMusic is not
 * in force and a clip is assigned, and RefreshMusic applies this rule after each change. Setting
 * MusicOn or SoundOn writes SoundData to disk immediately.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 音乐音效管理: 音乐一个AudioSource, 音效取空闲的AudioSource; 开关存为SoundData
/// </summary>
public class SoundManager : SingletonTemplate<SoundManager>
{
    private SoundData _soundData;
    private GameObject _root;
    private AudioSource _music;
    private List<AudioSource> _sounds = new List<AudioSource>();
    //片头等暂停了音乐
    private bool _isMusicStopped;

    public bool MusicOn
    {
        get { return _soundData.MusicOn; }
        set
        {
            _soundData.MusicOn = value;
            Save();
            RefreshMusic();
        }
    }

    public bool SoundOn
    {
        get { return _soundData.SoundOn; }
        set
        {
            _soundData.SoundOn = value;
            Save();
            for (int i = 0; i < _sounds.Count; i++)
            {
                // Only the pooled effect sources are muted here. Music is governed by MusicOn
                // alone.
                _sounds[i].mute = !value;
            }
        }
    }

    public void Init()
    {
        _soundData = FileUtil.Load<SoundData>(GameSetting.SOUND_DATA_PATH);
        _root = new GameObject("SoundManager");
        GameObject.DontDestroyOnLoad(_root);
        _music = _root.AddComponent<AudioSource>();
        _music.loop = true;
        _sounds = new List<AudioSource>();
        _isMusicStopped = false;
    }

    public void PlayMusic(int id)
    {
        AudioClip clip = Resources.Load<AudioClip>("Music/" + id);
        //同一首正在播放就不重新开始
        if (_music.clip != null && _music.clip.name == clip.name && _music.isPlaying)
        {
            return;
        }
        // Stopping first means a new clip starts from the beginning, or stays silent if
        // RefreshMusic finds music off or stopped.
        _music.Stop();
        _music.clip = clip;
        RefreshMusic();
    }

    public void StopMusic()
    {
        _isMusicStopped = true;
        RefreshMusic();
    }

    public void ResumeMusic()
    {
        _isMusicStopped = false;
        RefreshMusic();
    }

    public AudioSource PlaySound(Sound sound)
    {
        return PlaySound((int)sound);
    }

    /// <summary>
    /// 音效关闭时也返回静音的AudioSource, 调用者可以停止循环音效
    /// </summary>
    public AudioSource PlaySound(int id, bool loop = false)
    {
        AudioSource source = GetFreeSource();
        source.clip = Resources.Load<AudioClip>("Sound/" + id);
        source.loop = loop;
        source.mute = !SoundOn;
        source.Play();
        return source;
    }

    private AudioSource GetFreeSource()
    {
        // Any source that is not playing is reused, including one whose effect has ended. Looping
        // effects keep their source until they are stopped. The pool grows by one whenever every
        // source is busy, and it never shrinks.
        for (int i = 0; i < _sounds.Count; i++)
        {
            if (!_sounds[i].isPlaying)
            {
                return _sounds[i];
            }
        }
        AudioSource source = _root.AddComponent<AudioSource>();
        _sounds.Add(source);
        return source;
    }

    private void RefreshMusic()
    {
        if (MusicOn && !_isMusicStopped && _music.clip != null)
        {
            // The isPlaying check keeps a track that is already running from restarting at its
            // beginning.
            if (!_music.isPlaying)
            {
                _music.Play();
            }
        }
        else
        {
            _music.Stop();
        }
    }

    private void Save()
    {
        FileUtil.Save(GameSetting.SOUND_DATA_PATH, _soundData);
    }
}
