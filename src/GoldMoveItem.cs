/*
 * Flies an object from one point to another along a quadratic Bezier curve whose control point is
 * random. An iTween value tween drives it, calling OniTweenUpdate each frame and OniTweenComplete
 * at the end. On completion the object places an effect at the landing point, creating it once and
 * reusing it after that, and deactivates itself, which is the state IsComplete checks.
 */
using System.Collections;
using UnityEngine;

public class GoldMoveItem : ComponentBase
{
    public GameObject Effect;

    public float MinTime = 1;
    public float MaxTime = 2;
    public float MinLengthPercent = 0.3f;
    public float MaxLengthPercent = 0.2f;
    public float Angle = 180;

    private Vector3 _p1, _p2, _p3;
    private float _current;

    private GameObject _effect;

    public void Move(Vector3 from, Vector3 to)
    {
        gameObject.SetActive(true);

        _p1 = from;
        _p3 = to;
        Vector3 dir = to - from;
        // The control point is the from-to direction rotated about Z by a random angle within
        // ±Angle and scaled to a random length relative to the distance; for a distance of 10 with
        // percents 0.3 and 0.2, the length falls between 2 and 3.
        float ang = Random.Range(-Angle, Angle);
        float len = Random.Range(dir.magnitude * MinLengthPercent, dir.magnitude * MaxLengthPercent);
      
        Vector3 offset = Quaternion.Euler(0, 0, ang) * dir;
        offset = offset.normalized * len;        
        _p2 = from + offset;

        Hashtable ht = new Hashtable();
        ht.Add("from", 0f);
        // The tween runs up to 1.3, but Bezier clamps t to 1, so the object stays at the target
        // for the last part of the tween.
        ht.Add("to", 1.3f);
        ht.Add("time", Random.Range(MinTime, MaxTime));
        ht.Add("onupdatetarget", this.gameObject);
        ht.Add("onupdate", "OniTweenUpdate");
        ht.Add("oncomplete", "OniTweenComplete");
        ht.Add("oncompletetarget", this.gameObject);
        ht.Add("easetype", iTween.EaseType.easeInCirc);
        iTween.ValueTo(this.gameObject, ht);
    }

    public void OniTweenUpdate(float t)
    {
        _current = t;
        transform.position = Bezier(_p1, _p2, _p3, t);
    }

    public void OniTweenComplete()
    {
        if(_effect == null)
        {
            _effect = Instantiate(Effect, transform.parent, false);
        }
        _effect.transform.position = transform.position;
        _effect.SetActive(true);
        gameObject.SetActive(false);
    }

    public bool IsComplete()
    {
        return !gameObject.activeSelf;
    }

    private Vector3 Bezier(Vector3 p1, Vector3 p2, Vector3 p3, float t)
    {
        t = Mathf.Clamp(t, 0, 1);
        return (1 - t) * (1 - t) * p1 + 2 * (1 - t) * t * p2 + t * t * p3;
    }
}
