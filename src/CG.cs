/*
 * Plays an entrance sequence for a target object. Begin turns off the target's Attractor and
 * Player, starts a sound and the main music, and launches four iTween tweens together: a path
 * move, a shrink to unit scale, a spin and a camera zoom. iTween calls back by method name. When
 * the move ends it runs OnComplete, which shakes the camera and shows a landing effect. When the
 * shake ends it runs OnLand, which re-enables the components, stops the sound and fires the
 * callback once.
 */
using System;
using System.Collections;
using UnityEngine;

public class CG : SingletonBehaviour<CG>
{
    GameObject _target;

    GameObject _land;

    AudioSource _cgSE;

    public float CameraFrom = 60;
    public float CameraTo = 30;

    public iTween.EaseType EaseType;

    System.Action _callback;

    public float ScaleTime = 1.5f;
    public float ScaleFrom =  4f;
    public float MoveTime  = 2.5f;
    public float RotateTime = 3;
    public float RotateAngle = 3590;
    public float CameraTime = 3;

    public void Begin(GameObject target, Action callback)
    {
        _callback = callback;

        _target = target;
        _target.GetComponent<Attractor>().enabled = false;
        _target.GetComponent<Player>().enabled = false;

        if (_land == null)
        {
            _land = GameObject.Instantiate(Resources.Load<GameObject>("Effect/eff_mc_land"));
            _land.SetActive(false);
        }

        // The reversed "Animation" path is used as offsets from the target's current position. The
        // target is put on the first point before the tween starts, so it does not jump.
        Vector3[] path = iTweenPath.GetPathReversed("Animation");
        Vector3 origin = _target.transform.position;
        for (int i = 0; i < path.Length; i++)
        {
            path[i] += origin;
        }

        _target.transform.position = path[0];

        Hashtable parameter = new Hashtable();
        parameter.Add("time"      , MoveTime);
        parameter.Add("easetype"  , this.EaseType);
        parameter.Add("path"      , path);
        parameter.Add("oncompletetarget", this.gameObject);
        // iTween finds OnComplete by name on this object. With the default times the move ends at
        // 2.5 s, while the spin and zoom keep running until 3 s.
        parameter.Add("oncomplete", "OnComplete");
        iTween.MoveTo(_target.gameObject, parameter);

        _target.transform.localScale = Vector3.one * ScaleFrom;
        parameter.Clear();
        parameter.Add("time", ScaleTime);
        parameter.Add("scale", Vector3.one);
        parameter.Add("easetype", EaseType);
        iTween.ScaleTo(_target.gameObject, parameter);

        parameter.Clear();
        parameter.Add("time", RotateTime);
        parameter.Add("z", RotateAngle);
        parameter.Add("easetype", iTween.EaseType.linear);
        iTween.RotateAdd(_target.gameObject, parameter);

        parameter.Clear();
        parameter.Add("time"      , CameraTime);
        parameter.Add("from", CameraFrom);
        parameter.Add("to", CameraTo);
        parameter.Add("onupdate", "OnUpdate");
        parameter.Add("onupdatetarget", this.gameObject);

        iTween.ValueTo(this.gameObject, parameter);

        _cgSE = SingletonTemplate<SoundManager>.Inst.PlaySound((int)SOUND_EFFECT.CGSE, false);
        SingletonTemplate<SoundManager>.Inst.PlayMusic((int)SOUND_MUSIC.MAIN);
    }

    void OnUpdate(float value)
    {
        GameCamera.Main.Camera.orthographicSize = value;
    }

    /// <summary>
    /// Shakes the main camera for one second, by up to half a unit on x and y. It shows the landing
    /// effect where the target stopped, and the shake's end runs OnLand.
    /// </summary>
    void OnComplete()
    {
        Hashtable parameter = new Hashtable();
        parameter.Add("time", 1);
        parameter.Add("amount", new Vector3(0.5f, 0.5f));
        parameter.Add("oncompletetarget", this.gameObject);
        parameter.Add("oncomplete", "OnLand");

        iTween.ShakePosition(Camera.main.gameObject, parameter);

        _land.SetActive(true);
        _land.transform.position = _target.transform.position;
    }

    void OnLand()
    {
        SingletonTemplate<SoundManager>.Inst.PlaySound((int)SOUND_EFFECT.CGLAND, false);
        _target.GetComponent<Attractor>().enabled = true;
        _target.GetComponent<Player>().enabled = true;

        _cgSE.Stop();

        if (_callback != null)
            _callback();
		_callback = null;
	}
}
