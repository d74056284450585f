// Stand-in for UniRx.Triggers' ObservableDragTrigger: the event system's OnDrag as an observable.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    /// <summary>
    /// Internal here, unlike UniRx, where this trigger class is public.
    /// </summary>
    internal class ObservableDragTrigger : MonoBehaviour, IDragHandler
    {
        private Subject<PointerEventData> _onDrag;

        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            if (_onDrag != null)
                _onDrag.OnNext(eventData);
        }

        public IObservable<PointerEventData> OnDragAsObservable()
        {
            return _onDrag ?? (_onDrag = new Subject<PointerEventData>());
        }

        private void OnDestroy()
        {
            if (_onDrag != null)
                _onDrag.OnCompleted();
        }
    }
}
