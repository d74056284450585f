// Stand-in for UniRx.Triggers' ObservablePointerDownTrigger: the event system's OnPointerDown as an observable.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    /// <summary>
    /// Internal here, unlike UniRx, where this trigger class is public.
    /// </summary>
    internal class ObservablePointerDownTrigger : MonoBehaviour, IPointerDownHandler
    {
        private Subject<PointerEventData> _onPointerDown;

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            if (_onPointerDown != null)
                _onPointerDown.OnNext(eventData);
        }

        public IObservable<PointerEventData> OnPointerDownAsObservable()
        {
            return _onPointerDown ?? (_onPointerDown = new Subject<PointerEventData>());
        }

        private void OnDestroy()
        {
            if (_onPointerDown != null)
                _onPointerDown.OnCompleted();
        }
    }
}
