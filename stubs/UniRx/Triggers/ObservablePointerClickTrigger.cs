// Stand-in for UniRx.Triggers' ObservablePointerClickTrigger: the event system's OnPointerClick as an observable.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    /// <summary>
    /// Internal here, unlike UniRx, where this trigger class is public.
    /// </summary>
    internal class ObservablePointerClickTrigger : MonoBehaviour, IPointerClickHandler
    {
        private Subject<PointerEventData> _onPointerClick;

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            if (_onPointerClick != null)
                _onPointerClick.OnNext(eventData);
        }

        public IObservable<PointerEventData> OnPointerClickAsObservable()
        {
            return _onPointerClick ?? (_onPointerClick = new Subject<PointerEventData>());
        }

        private void OnDestroy()
        {
            if (_onPointerClick != null)
                _onPointerClick.OnCompleted();
        }
    }
}
