// Stand-in for Unity's rendering-side components: Camera, Renderer, SpriteRenderer, TextMesh, Canvas, Animator, AudioSource.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    internal static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1280x720 and the class is internal, while Unity's Screen is
        /// public and reports the real display size.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    // Orthographic, on the fixed 1280x720 screen.
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                foreach (var c in Engine._components)
                    if (c is Camera cam && cam._onEnabled && cam.CompareTag("MainCamera")) return cam;
                return null;
            }
        }

        private float aspect => (float)Screen.width / Screen.height;

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 d = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3(
                (d.x / (orthographicSize * aspect) * 0.5f + 0.5f) * Screen.width,
                (d.y / orthographicSize * 0.5f + 0.5f) * Screen.height,
                d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 s)
        {
            var d = new Vector3(
                (s.x / Screen.width - 0.5f) * 2 * orthographicSize * aspect,
                (s.y / Screen.height - 0.5f) * 2 * orthographicSize,
                s.z);
            return transform.position + transform.rotation * d;
        }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class TextMesh : Component
    {
        public string text = "";
    }

    public class Canvas : Behaviour
    {
        public bool overrideSorting;
        public int sortingOrder;
        /// <summary>
        /// worldCamera is internal here, whereas Unity's Canvas exposes it as a public property.
        /// </summary>
        internal Camera worldCamera;
    }

    public class CanvasRenderer : Component { }

    // Clips come from the prefab description: {"Name": {"length": s, "events": {"<time>": "Method"}}}.
    public class Animator : Behaviour
    {
        internal sealed class Clip
        {
            public float Length;
            public List<KeyValuePair<float, string>> Events = new List<KeyValuePair<float, string>>();
        }

        private Dictionary<string, Clip> _clips = new Dictionary<string, Clip>();
        [NonSerialized] private string _state;
        [NonSerialized] private Clip _clip;
        [NonSerialized] private float _time;
        [NonSerialized] private int _nextEvent;

        internal void LoadClips(JsonElement e)
        {
            _clips = new Dictionary<string, Clip>();
            foreach (var p in e.EnumerateObject())
            {
                var clip = new Clip();
                if (p.Value.TryGetProperty("length", out var length)) clip.Length = length.GetSingle();
                if (p.Value.TryGetProperty("events", out var events))
                {
                    foreach (var ev in events.EnumerateObject())
                    {
                        float t = float.Parse(ev.Name, CultureInfo.InvariantCulture);
                        if (ev.Value.ValueKind == JsonValueKind.Array)
                            foreach (var m in ev.Value.EnumerateArray()) clip.Events.Add(new KeyValuePair<float, string>(t, m.GetString()));
                        else
                            clip.Events.Add(new KeyValuePair<float, string>(t, ev.Value.GetString()));
                    }
                }
                clip.Events = clip.Events.OrderBy(x => x.Key).ToList();
                _clips[p.Name] = clip;
            }
        }

        // Without a normalizedTime, playing the state it is already in does not restart it (as Unity).
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            // The layer argument is never read, so states are looked up by name alone, where Unity
            // uses it to choose the layer to play in.
            if (!_clips.TryGetValue(stateName, out var clip)) return;
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (_state == stateName) return;
                normalizedTime = 0;
            }
            _state = stateName;
            _clip = clip;
            _time = normalizedTime * clip.Length;
            _nextEvent = 0;
            while (_nextEvent < clip.Events.Count && clip.Events[_nextEvent].Key < _time) _nextEvent++;
        }

        internal void Advance(float dt)
        {
            if (_clip == null) return;
            var clip = _clip;
            _time += dt;
            while (_clip == clip && _nextEvent < clip.Events.Count && clip.Events[_nextEvent].Key <= _time)
            {
                string method = clip.Events[_nextEvent++].Value;
                SendMessage(method);
            }
            if (_clip == clip && _time >= clip.Length && _nextEvent >= clip.Events.Count) _clip = null;
        }

        // Unity rebinds an animator that is switched off: it starts again from its default state.
        internal override void OnEngineDisable()
        {
            _state = null;
            _clip = null;
        }
    }

    // Plays for its clip's length (or until stopped, when looping), in real time.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        [NonSerialized] private bool _playing;
        [NonSerialized] private float _start;

        public bool isPlaying => _playing && _onEnabled && clip != null && (loop || Time.realtimeSinceStartup - _start < clip.length);

        public void Play()
        {
            if (!_onEnabled) return;
            _playing = true;
            _start = Time.realtimeSinceStartup;
        }

        public void Stop() => _playing = false;

        internal override void OnEngineDisable() => _playing = false;
    }
}
