/*
 * Drives on-screen joysticks from drag events on each joystick's Back image. While dragging, the
 * pointer's offset from the joystick's screen centre moves the Icon, held within Radius, and sets
 * the linked player's Direction. Ending the drag recentres the Icon and zeroes the Direction.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniRx.Triggers;
using UniRx;
using UnityEngine.EventSystems;

public class JoystickSystem : EcsSystem
{
    private List<Joystick> _joystickList = new List<Joystick>();
    public JoystickSystem()
    {
    }

    public override void Setup()
    {
        base.Setup();
        SingletonTemplate<EcsComponentManager>.Inst.SubscribeAdd<Joystick>(cpt =>
         {
             var joystick = cpt as Joystick;
             _joystickList.Add(joystick);
             joystick.Back.OnDragAsObservable().Subscribe(evt =>
              {
                  // The centre is converted to screen space so it matches the pointer event's
                  // coordinates.
                  Vector2 center = SingletonTemplate<UIManager>.Inst.UICamera.WorldToScreenPoint(joystick.transform.position);
                  Vector2 diff = evt.position - center;
                  float magnitude = diff.magnitude;
                  if (magnitude > joystick.Radius)
                  {
                      // Clamp example: with Radius 100, an offset of (300,400), magnitude 500,
                      // puts the icon at (60,80).
                      joystick.Icon.rectTransform.anchoredPosition = diff.normalized * joystick.Radius;
                  }
                  else
                  {
                      joystick.Icon.rectTransform.anchoredPosition = diff;
                  }
                  if (joystick.Player)
                  {
                      // Direction comes from the unclamped offset, so any drag gives a unit
                      // vector; an offset of zero gives zero.
                      joystick.Player.Direction = diff.normalized;
                  }
              });
             joystick.Back.OnEndDragAsObservable().Subscribe(evt =>
             {
                 joystick.Icon.rectTransform.anchoredPosition = Vector2.zero;
                 if (joystick.Player)
                 {
                     joystick.Player.Direction = Vector2.zero;
                 }
             });
         });
        SingletonTemplate<EcsComponentManager>.Inst.SubscribeRemove<Joystick>(cpt =>
       {
           _joystickList.Remove(cpt as Joystick);
       });
    }
}
