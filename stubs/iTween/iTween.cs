// Stand-in for iTween: each call adds an iTween component that eases over frames and reports by SendMessage.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeOutExpo,
        easeInCirc,
        linear,
        easeInBack,
    }

    // iTween's defaults when the arguments name no time or ease.
    private const float DEFAULT_TIME = 1f;
    private const EaseType DEFAULT_EASE = EaseType.easeOutExpo;

    private string _type;
    private Hashtable _args;
    private float _time;
    private float _delay;
    private float _runningTime;
    private EaseType _easeType;
    private bool _started;
    private bool _done;

    private Vector3 _from;
    private Vector3 _to;
    private Vector3[] _path;
    private float _valueFrom;
    private float _valueTo;

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, "move", args);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, "scale", args);
    }

    public static void RotateAdd(GameObject target, Hashtable args)
    {
        Launch(target, "rotate", args);
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, "value", args);
    }

    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Launch(target, "shake", args);
    }

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Hashtable args = new Hashtable();
        args.Add("amount", amount);
        args.Add("time", time);
        Launch(target, "shake", args);
    }

    /// <summary>
    /// Keys other than those read here, in TweenStart and in CallBack, such as looptype, islocal or
    /// ignoretimescale, are ignored in this stub, whereas iTween honours them.
    /// </summary>
    private static void Launch(GameObject target, string type, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween._type = type;
        // A copy: callers clear and reuse their table for the next tween.
        tween._args = new Hashtable(args);
        tween._time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : DEFAULT_TIME;
        tween._delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        // Only an EaseType value is taken; iTween also accepts the ease's name as a string.
        tween._easeType = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : DEFAULT_EASE;
    }

    void Update()
    {
        if (_done)
            return;
        if (!_started)
        {
            _delay -= Time.deltaTime;
            if (_delay > 0)
                return;
            TweenStart();
        }
        _runningTime += Time.deltaTime;
        if (_time <= 0 || _runningTime >= _time)
        {
            TweenComplete();
            return;
        }
        Apply(_runningTime / _time);
    }

    /// <summary>
    /// Takes the start values when the delay has passed; a running tween of the same kind on the
    /// object stops, as in iTween.
    /// </summary>
    private void TweenStart()
    {
        _started = true;
        foreach (iTween other in GetComponents<iTween>())
        {
            if (other != this && other._started && !other._done && other._type == _type)
            {
                other._done = true;
                Destroy(other);
            }
        }

        float distance = 0;
        switch (_type)
        {
            case "move":
                _from = transform.position;
                if (_args.ContainsKey("path"))
                {
                    _path = (Vector3[])_args["path"];
                    for (int i = 1; i < _path.Length; i++)
                        distance += (_path[i] - _path[i - 1]).magnitude;
                }
                else
                {
                    // Only a Vector3 target is read; iTween's MoveTo also takes a Transform here,
                    // or separate x, y and z keys.
                    _to = (Vector3)_args["position"];
                    distance = (_to - _from).magnitude;
                }
                break;
            case "scale":
                _from = transform.localScale;
                // iTween's Transform or separate x, y and z forms of the target are not read here.
                _to = (Vector3)_args["scale"];
                distance = (_to - _from).magnitude;
                break;
            case "rotate":
                _from = transform.eulerAngles;
                // The angles are added to the start, so whole turns are kept.
                _to = _from;
                if (_args.ContainsKey("x"))
                    _to.x += Convert.ToSingle(_args["x"]);
                if (_args.ContainsKey("y"))
                    _to.y += Convert.ToSingle(_args["y"]);
                if (_args.ContainsKey("z"))
                    _to.z += Convert.ToSingle(_args["z"]);
                distance = (_to - _from).magnitude;
                break;
            case "value":
                _valueFrom = Convert.ToSingle(_args["from"]);
                _valueTo = Convert.ToSingle(_args["to"]);
                distance = Math.Abs(_valueTo - _valueFrom);
                break;
            case "shake":
                _from = transform.position;
                _to = (Vector3)_args["amount"];
                break;
        }
        // A speed gives the time it takes to cover the distance.
        if (_args.ContainsKey("speed"))
            _time = distance / Convert.ToSingle(_args["speed"]);
    }

    /// <summary>
    /// Sets the end values exactly, sends the last update and the completion, and removes itself.
    /// </summary>
    private void TweenComplete()
    {
        _done = true;
        switch (_type)
        {
            case "move":
                transform.position = _path != null ? _path[_path.Length - 1] : _to;
                break;
            case "scale":
                transform.localScale = _to;
                break;
            case "rotate":
                transform.eulerAngles = _to;
                break;
            case "value":
                CallBack("onupdate", _valueTo);
                break;
            case "shake":
                transform.position = _from;
                break;
        }
        Destroy(this);
        CallBack("oncomplete", null);
    }

    private void Apply(float percentage)
    {
        float eased = Ease(_easeType, percentage);
        switch (_type)
        {
            case "move":
                if (_path != null)
                    transform.position = PointOnPath(Math.Clamp(eased, 0f, 1f));
                else
                    transform.position = _from + (_to - _from) * eased;
                break;
            case "scale":
                transform.localScale = _from + (_to - _from) * eased;
                break;
            case "rotate":
                transform.eulerAngles = _from + (_to - _from) * eased;
                break;
            case "value":
                CallBack("onupdate", _valueFrom + (_valueTo - _valueFrom) * eased);
                break;
            case "shake":
                // The shake fades out over the time and ends back at the start.
                float left = 1f - percentage;
                Vector3 offset = new Vector3(
                    UnityEngine.Random.Range(-_to.x * left, _to.x * left),
                    UnityEngine.Random.Range(-_to.y * left, _to.y * left),
                    UnityEngine.Random.Range(-_to.z * left, _to.z * left));
                transform.position = _from + offset;
                break;
        }
    }

    /// <summary>
    /// The point at the given fraction of the path's length, along straight segments.
    /// </summary>
    private Vector3 PointOnPath(float fraction)
    {
        // iTween moves through path points along a Catmull-Rom curve; this stub walks straight
        // segments instead, so positions between the points differ.
        float total = 0;
        for (int i = 1; i < _path.Length; i++)
            total += (_path[i] - _path[i - 1]).magnitude;
        float length = total * fraction;
        for (int i = 1; i < _path.Length; i++)
        {
            float segment = (_path[i] - _path[i - 1]).magnitude;
            if (length <= segment && segment > 0)
                return _path[i - 1] + (_path[i] - _path[i - 1]) * (length / segment);
            length -= segment;
        }
        return _path[_path.Length - 1];
    }

    private void CallBack(string key, object value)
    {
        if (!_args.ContainsKey(key))
            return;
        GameObject target = gameObject;
        if (_args.ContainsKey(key + "target"))
            target = (GameObject)_args[key + "target"];
        if (value != null)
            target.SendMessage((string)_args[key], value);
        else
            target.SendMessage((string)_args[key]);
    }

    private static float Ease(EaseType type, float t)
    {
        const float s = 1.70158f;
        switch (type)
        {
            case EaseType.easeOutExpo:
                return t >= 1f ? 1f : 1f - MathF.Pow(2f, -10f * t);
            case EaseType.easeInCirc:
                return 1f - MathF.Sqrt(1f - t * t);
            case EaseType.easeInBack:
                return t * t * ((s + 1f) * t - s);
            default:
                return t;
        }
    }
}
