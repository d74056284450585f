// Stand-in for Unity's EventSystems: pointer event data, handler interfaces, and a dispatcher playing the input module's part.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        internal bool IsActive() => isActiveAndEnabled;
    }

    public abstract class BaseRaycaster : UIBehaviour { }

    /// <summary>
    /// PointerEventData holds only a screen position and is built without arguments here; Unity's
    /// PointerEventData takes an EventSystem in its constructor and also carries press, delta,
    /// button and raycast data.
    /// </summary>
    public class PointerEventData
    {
        public Vector2 position;
    }

    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    internal interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    internal interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    internal interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    // Delivers a touch to an object as the input module would: to the enabled handlers on the
    // object, or on its nearest ancestor that has one.
    public static class EventDispatcher
    {
        private static GameObject _dragTarget;
        private static PointerEventData _dragData;

        internal static void ResetState()
        {
            _dragTarget = null;
            _dragData = null;
        }

        public static void Click(GameObject go)
        {
            var data = NewData(go);
            Execute<IPointerClickHandler>(go, h => h.OnPointerClick(data));
        }

        public static void PointerDown(GameObject go)
        {
            var data = NewData(go);
            Execute<IPointerDownHandler>(go, h => h.OnPointerDown(data));
        }

        // The drag goes to the nearest object (self or ancestor) with a drag handler.
        public static void Drag(GameObject go, Vector2 screenPos)
        {
            if (_dragTarget == null || _dragData == null)
            {
                _dragTarget = Handler<IDragHandler>(go);
                if (_dragTarget == null) return;
                _dragData = new PointerEventData { position = screenPos };
            }
            _dragData.position = screenPos;
            var data = _dragData;
            Execute<IDragHandler>(_dragTarget, h => h.OnDrag(data), false);
        }

        public static void Release()
        {
            if (_dragTarget != null)
            {
                var data = _dragData;
                var target = _dragTarget;
                _dragTarget = null;
                _dragData = null;
                Execute<IEndDragHandler>(target, h => h.OnEndDrag(data), false);
            }
        }

        // The screen point of the object, through its canvas's camera (without one, as an overlay canvas: world is screen).
        private static PointerEventData NewData(GameObject go)
        {
            Vector2 pos = Vector2.zero;
            if (go)
            {
                var canvas = go.GetComponentInParent<Canvas>();
                var cam = canvas != null ? canvas.worldCamera : null;
                pos = cam != null ? cam.WorldToScreenPoint(go.transform.position) : go.transform.position;
            }
            return new PointerEventData { position = pos };
        }

        private static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            var handlers = new List<T>();
            foreach (var c in go._components)
                if (c is T h && (!(c is Behaviour b) || b.isActiveAndEnabled)) handlers.Add(h);
            return handlers;
        }

        private static GameObject Handler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            if (!go || !go._inWorld || !go.activeInHierarchy) return null;
            for (Transform t = go.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            return null;
        }

        private static void Execute<T>(GameObject go, Action<T> call, bool bubble = true) where T : class, IEventSystemHandler
        {
            var target = bubble ? Handler<T>(go) : go;
            if (!target || !target.activeInHierarchy) return;
            foreach (var h in Handlers<T>(target))
            {
                try
                {
                    if (!((Component)(object)h)._destroyed) call(h);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
