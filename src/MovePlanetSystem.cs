/*
 * Keeps a list of MovePlanet components as the component manager reports them added or removed,
 * and records each one's position at the moment it was added.
 */
using System.Collections.Generic;
using UnityEngine;

public class MovePlanetSystem : EcsSystem, ILateUpdate
{
    private List<MovePlanet> _planetList = new List<MovePlanet>();
    private Dictionary<MovePlanet, Vector3> _positionDict = new Dictionary<MovePlanet, Vector3>();

    public override void Setup()
    {
        base.Setup();
        SingletonTemplate<EcsComponentManager>.Inst.SubscribeAdd<MovePlanet>(cpt => {
            MovePlanet planet = cpt as MovePlanet;
            _planetList.Add(planet);
            // Dictionary.Add throws if the same planet is added twice.
            _positionDict.Add(planet, planet.transform.position);
        });
        SingletonTemplate<EcsComponentManager>.Inst.SubscribeRemove<MovePlanet>(cpt => {
            _planetList.Remove(cpt as MovePlanet);
        });
    }

    public void OnLateUpdate()
    {
    }
}
