/*
 * Moves this object either in a circle around Center or back and forth between From and To, and
 * when IsPlanet is set it carries a separate display object and a grounded player along with it.
 * Linear motion starts on OnGameBegin with an iTween move to To, and each completion calls
 * OnLinearComplete to head the other way after Delay. Circular motion and the planet carry-along
 * both run in OnFixedUpdate, which does nothing until the level has begun. The carry-along uses
 * _lastPos, which is seeded at game begin and refreshed every step.
 */
using System;
using System.Collections;
using UnityEngine;

public class ActorAnimation : ComponentBase, IFixedUpdate
{
    public AnimType Type;
    public float CircleSpeed = 50;
    public Vector2 Center;

    public Vector2 From;
    public Vector2 To;
    public float Delay = 2;
    public float LinearSpeed = 10;

    public bool IsPlanet;

    private float _lerp;
    private bool _reverse;
    private Transform _display;
    private AttractSurface _surface;
    
    public enum AnimType
    {
        Circle,
        Linear,
    }

    protected override void Awake()
    {
        base.Awake();
        
        this.Subscribe<OnGameBegin>(_ =>
        {
            // Seeding here keeps the first planet offset from spanning the time before the game
            // began.
            _lastPos = transform.position;
            if (Type == AnimType.Linear)
            {
                // The first leg starts from wherever the object is, not from From, and has no
                // delay.
                Hashtable args = new Hashtable();
                args.Add("position", (Vector3)To);
                args.Add("speed", LinearSpeed);
                args.Add("easetype", iTween.EaseType.linear);
                args.Add("oncomplete", "OnLinearComplete");
                args.Add("oncompletetarget", gameObject);

                iTween.MoveTo(gameObject, args);
            }
        });
    }

    private void OnLinearComplete()
    {
        // The first completion sets _reverse to true and heads back to From, so legs alternate To,
        // From, To and so on.
        _reverse = !_reverse;
        Vector3 to = To;
        if (_reverse)
            to = From;
        Hashtable args = new Hashtable();
        args.Add("position", to);
        args.Add("speed", LinearSpeed);
        args.Add("easetype", iTween.EaseType.linear);
        args.Add("oncomplete", "OnLinearComplete");
        args.Add("oncompletetarget", gameObject);
        args.Add("delay", Delay);

        iTween.MoveTo(gameObject, args);
    }

    private Vector2 _lastPos;
    public void OnFixedUpdate()
    {
        if (!SingletonTemplate<LevelManager>.Inst.IsBegin)
            return;
        if (IsPlanet)
        {
            // The display and surface are looked up on the first fixed step rather than in Awake.
            if (_display == null)
                GetPlanet();
            // This is the distance moved since the previous fixed step, by either iTween or the
            // circle code.
            Vector2 offset = transform.position.xy() - _lastPos;
            _display.position += (Vector3)offset;
            // Only a player standing on this surface (Height 0) is moved, so the planet carries it
            // without sliding out from under it.
            if (Player.Main != null && Player.Main.Attractor.Surface == _surface && Player.Main.Attractor.Height == 0)
            {
                Player.Main.transform.position += (Vector3)offset;
            }
        }
        // This is stored before the circular move below, so the next step's offset includes this
        // step's rotation.
        _lastPos = transform.position.xy();
        if (Type != AnimType.Circle)
            return;
        Vector2 pos = transform.position.xy();
        Vector2 dir = pos - Center;

        // This rotates by CircleSpeed degrees per second. For example, 50 × 0.02 gives 1 degree
        // per step.
        dir = Quaternion.Euler(0, 0, Time.deltaTime * CircleSpeed) * dir;
        pos = Center + dir;
        transform.position = pos;
    }

    private void GetPlanet()
    {
        // The display object is found by name under a root named after this object's parent plus
        // "_Map".
        string path = transform.parent.name + "_Map";
        _display = GameObject.Find(path + "/" + transform.name).transform;
        _surface = GetComponent<AttractSurface>();
    }
}
