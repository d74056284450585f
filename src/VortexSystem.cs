/*
 * Keeps lists of attractors and vortices from the component manager. Each update it tests every
 * pair and attaches an attractor that comes within reach. Each fixed step it spins every vortex
 * and orbits each attached attractor around the vortex rim. Jumps are routed here through a
 * callback set on each vortex. A single looping sound is shared by all vortices; it is replaced on
 * each attach and stopped on a jump or on any vortex removal.
 */
using System.Collections.Generic;
using UnityEngine;

public class VortexSystem : EcsSystem, IUpdate, IFixedUpdate
{
    private AudioSource _audioSource;
    private List<Attractor> _attractorList = new List<Attractor>();
    private List<Vortex> _vortexList = new List<Vortex>();

    public override void Setup()
    {
        base.Setup();
        SingletonTemplate<EcsComponentManager>.Inst.SubscribeAdd<Attractor>(cpt =>
        {
            _attractorList.Add(cpt as Attractor);
        });
        SingletonTemplate<EcsComponentManager>.Inst.SubscribeRemove<Attractor>(cpt =>
        {
            _attractorList.Remove(cpt as Attractor);
        });
        SingletonTemplate<EcsComponentManager>.Inst.SubscribeAdd<Vortex>(cpt =>
        {
            Vortex vortex = cpt as Vortex;
            // Wiring the vortex's OnJump to this system makes a jump from a vortex launch through
            // the method below.
            vortex.OnJump = OnJump;
            _vortexList.Add(vortex);
        });
        SingletonTemplate<EcsComponentManager>.Inst.SubscribeRemove<Vortex>(cpt =>
        {
            _vortexList.Remove(cpt as Vortex);
            if (_audioSource != null)
                _audioSource.Stop();
        });
    }

    public void OnUpdate()
    {
        int vortexCount = _vortexList.Count;
        int attractCount = _attractorList.Count;
        for (int i = 0; i < vortexCount; ++i)
        {
            for (int j = 0; j < attractCount; ++j)
            {
                // This checks every vortex against every attractor, so the cost grows as vortices
                // times attractors.
                CheckVortex(_vortexList[i], _attractorList[j]);
            }
        }
    }

    public void OnFixedUpdate()
    {
        int vortexCount = _vortexList.Count;
        for (int i = 0; i < vortexCount; ++i)
        {
            UpdateRotation(_vortexList[i]);
        }

        int attractCount = _attractorList.Count;
        for (int i = 0; i < attractCount; ++i)
        {
            Attractor attractor = _attractorList[i];
            // Only attractors currently held by a vortex are orbited.
            if (attractor.Surface == null || attractor.Surface.Type != SurfaceType.Vortex)
                continue;
            UpdateAttractor(attractor);
        }
    }

    private void UpdateRotation(Vortex vortex)
    {
        float delta = Time.deltaTime * vortex.RotationSpeed;
        // The angle accumulates in degrees without wrapping.
        vortex.Angle += delta;
        vortex.transform.rotation = Quaternion.AngleAxis(vortex.Angle, Vector3.forward);
    }

    private void UpdateAttractor(Attractor attractor)
    {
        Vortex vortex = attractor.Surface as Vortex;
        float delta = Time.deltaTime * vortex.RotationSpeed;
        Vector2 vortexPos = vortex.transform.position;
        Vector2 dir = attractor.transform.position - vortexPos.ToVector3();
        dir.Normalize();
        // The radial direction turns by the same angle as the vortex this step, so the attractor
        // keeps pace with the spin.
        dir = Quaternion.Euler(0, 0, delta) * dir;
        // The attractor is held where its collider touches the rim. For example, Radius 3 and
        // collider radius 0.5 give 3.5 units.
        dir *= vortex.Radius + attractor.Collider.radius;
        attractor.transform.position = vortexPos + dir;
        // The attractor's up points outward from the vortex centre.
        attractor.transform.up = dir;
    }

    private void OnJump(Attractor attractor)
    {
        Vortex vortex = attractor.Surface as Vortex;
        Vector2 vortexPos = vortex.transform.position;
        Vector2 dir = attractor.transform.position - vortexPos.ToVector3();
        dir.Normalize();
        // Launch speed is the rim speed scaled by LaunchFactor, directed outward. For example, 90
        // deg/s, Radius 2 and factor 1.5 give 1.5 × 1.5708 × 2 ≈ 4.71.
        Vector2 v = dir * Mathf.Abs(vortex.LaunchFactor * (Mathf.Deg2Rad * vortex.RotationSpeed) * vortex.Radius);
        // This pushes the attractor 2 units past the attach distance, so CheckVortex does not
        // capture it again right after Surface is cleared.
        attractor.transform.position += (Vector3)dir * 2;
        attractor.Rgbd2D.velocity = v;
        attractor.Surface = null;
        if (_audioSource != null)
            _audioSource.Stop();
    }

    private void OnAttach(Vortex vortex, Attractor attractor)
    {
        // Attaching zeroes the velocity and sets height zero, which is what PlayerSystem treats as
        // grounded.
        attractor.Rgbd2D.velocity = Vector2.zero;
        attractor.Surface = vortex;
        attractor.Height = 0;
        SingletonTemplate<AchievementManager>.Inst.AddValue(AchievementType.UseVortex, 1);
        if (_audioSource != null)
            _audioSource.Stop();
        // The previous loop is stopped first, so only one vortex sound plays at a time.
        _audioSource = SoundManager.Inst.PlaySound(56, true);
    }

    private void CheckVortex(Vortex vortex, Attractor attractor)
    {
        // The condition reduces to the surface not being this vortex, so an attractor can be
        // captured from another surface or another vortex.
        if (attractor.Surface == null || attractor.Surface != null && attractor.Surface != vortex)
        {
            Vector2 pos = attractor.transform.position;
            float dist = Vector2.Distance(pos, vortex.transform.position);
            if (dist < vortex.Radius + attractor.Collider.radius)
            {
                OnAttach(vortex, attractor);
            }
        }
    }
}
